namespace VellaTra.Rawether.Adapters
{
    /// <param name="adapterName"><see cref="BindingName"/> of adapter.</param>
    /// <returns>True to include adapter-related information.</returns>
    public delegate bool AdapterCollectionFilter(BindingName adapterName);
}
