namespace Util
{
    /// <summary>
    /// Base of the managers: one instance each, made on first use.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new T();
                }
                return s_Instance;
            }
        }
    }
}
