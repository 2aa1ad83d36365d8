/*
 * Declares serializable exception types for driver and adapter failures. Each one offers a default
 * message, a custom message, a message with an inner exception, and the protected constructor used
 * when deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions
{
  #region driver exceptions

  /// <summary>
  /// The default message reports an invalid internal adapter handle.
  /// </summary>
  [Serializable]
  public class DriverNotPresent : ApplicationException
  {
    public DriverNotPresent() : base("AdapterObject internal handle is invalid.")
    {}
    public DriverNotPresent(String message) : base(message)
    {}
    public DriverNotPresent(String message, Exception innerException) : 
      base(message, innerException)
    {}
    protected DriverNotPresent(SerializationInfo info, StreamingContext context) : 
      base(info,context)
    {}
  }

  /// <summary>
  /// The default message reports that the adapter could not be opened.
  /// </summary>
  [Serializable]
  public class OpenAdapterFailedException : ApplicationException
  {
    public OpenAdapterFailedException() : 
      base("Rawether could not open the specified adapter.")
    {}
    public OpenAdapterFailedException(String message) : base(message)
    {}
    public OpenAdapterFailedException(String message, Exception innerException) : 
      base(message, innerException)
    {}
    protected OpenAdapterFailedException(SerializationInfo info, 
      StreamingContext context) : base(info,context)
    {}
  }

  #endregion
}
