namespace Common.Generic
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    
    /// <summary>
    /// Collects plugins and stores them into a dictionary by their key.
    /// The assembly of the plugin interface is searched for concrete
    /// classes implementing that interface.
    /// </summary>
    public class TPluginCollection<TKey, TValue> : Dictionary<TKey, TValue>
        where TValue : IPlugin<TKey>
    {
        /// <summary>
        /// This method creates the plugins and adds them to the collection
        /// for later use.
        /// </summary>
        public void Initialize()
        {
            try
            {
                // Only the assembly that declares TValue is searched, and classes are matched by
                // the interface's simple name, ignoring case. Each match needs a public
                // parameterless constructor, and any failure surfaces as a plain Exception.
                Assembly assembly = Assembly.GetAssembly(typeof(TValue));
                string searchInterfaceName = typeof(TValue).Name;

                Type[] types = assembly.GetTypes();

                foreach (Type t in types)
                {
                    Console.WriteLine(t.Name);
                    if (t.GetInterface(searchInterfaceName, true) != null && t.IsClass && !t.IsAbstract)
                    {
                        AddPlugin((TValue)Activator.CreateInstance(t));
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Adds plugin to dictionary
        /// </summary>
        /// <param name="plugin">Plugin to add</param>
        private void AddPlugin(TValue plugin)
        {
            try
            {
                // For a duplicate key the first plugin added is kept and later ones are dropped
                // silently; GetTypes order decides which comes first.
                this.Add(plugin.Key, plugin);
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
