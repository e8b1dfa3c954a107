namespace extension_methods
{
    /// <summary>
    /// A pair of a type and its count, e.g. a worker type and how many are needed.
    /// </summary>
    public class ct<T1, T2>
    {
        public T1 type;
        public T2 count;

        public ct(T1 _type, T2 _count)
        {
            type = _type;
            count = _count;
        }
    }
}
