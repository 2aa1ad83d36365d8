using System;

namespace VellaTra.Rawether
{
    /// <summary>
    /// Class to contain the binding information of an NDIS Adapter
    /// </summary>
    /// <remarks>
    /// This class is used to encapsulate the Instance name and Device name. It is used within an adapter collection
    /// which itself detects the availability of NDIS Adapters. A Binding Name is returned so the user can open the 
    /// required Adapter.
    /// </remarks>
	public class BindingName
	{
        string bindingInstanceName;
        string bindingDeviceName;

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <remarks>
        /// Sets the InstanceName and DeviceName to "Unknown"
        /// </remarks>
        public BindingName()
        {
            // "Unknown" marks a binding that was never given real names.
            InstanceName = "Unknown";
            DeviceName = "Unknown";
        }
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="instanceName">Name of the Instance of the Adapter</param>
        /// <param name="deviceName">Name of the Device</param>
        public BindingName(string instanceName, string deviceName)
        {
            // Neither name is checked, so null or empty values are stored as given.
            InstanceName = instanceName;
            DeviceName = deviceName;
        }
        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="bindingName">The binding name to copy</param>
        // Copy Constructor
        public BindingName(BindingName bindingName)
        {
            // Strings are immutable, so later changes to the source object do not affect this
            // copy. A null bindingName throws NullReferenceException here.
            InstanceName = bindingName.InstanceName;
            DeviceName = bindingName.DeviceName;
        }

        /// <summary>
        /// Gets or sets the instance name of the Adapter
        /// </summary>
        public string InstanceName
        {
            get
            {
                return bindingInstanceName;
            }
            set
            {
                bindingInstanceName = value;
            }
        }
        /// <summary>
        /// Gets or sets the Device name of the Adapter
        /// </summary>
        public string DeviceName
        {
            get
            {
                return bindingDeviceName;
            }
            set
            {
                bindingDeviceName = value;
            }
        }
        /// <summary>
        /// Returns the InstanceName as a String
        /// </summary>
        public override string ToString()
        {
            // Only the instance name is returned. DeviceName plays no part, so two bindings with
            // the same instance name but different devices print alike.
            return InstanceName;
        }
    }
}
