using System.Configuration;
using System.Reflection;

namespace Utility
{
    /// <summary>
    /// Finds an implementation named in the settings: appSettings[key] names an assembly whose
    /// name is also the namespace root of the class.
    /// </summary>
    public class ReflectServiceLocator
    {
        public static object LocateObject(string key, string className)
        {
            string path = ConfigurationManager.AppSettings[key];
            return Assembly.Load(path).CreateInstance(path + "." + className);
        }
    }
}
