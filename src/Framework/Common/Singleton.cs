/*
 * Creates one shared T with its parameterless constructor on the first read of Instance, and
 * returns that same object on every later read.
 */
namespace Galletor.Hunter.Framework.Common
{
    /// <summary>
    /// 普通单例：第一次访问 Instance 时创建
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
