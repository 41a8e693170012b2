namespace Selvozo
{
    /// <summary>
    /// Makes new instances of T for the event chains.
    /// </summary>
    internal class ObjectFactory<T> where T : new()
    {
        internal T Create()
        {
            return new T();
        }
    }
}
