/*
 * Persists the cache's item dictionary to one file, as a binary-serialized archive mapping an
 * archive key to that key's dictionary. Load reads the whole archive, keeps only the entry under
 * m_archieveKey (or an empty dictionary) in the inherited m_data, and drops the rest. Flush reads
 * the file again, replaces or adds this key's entry and rewrites the whole archive, so entries
 * under other keys survive. Deserialization goes through ArchieveBinder, which limits the types
 * the file may name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Aldavo.Cache.Storage
{
    public class DownloadDiscStorage : BaseStorage
    {
        /// <summary>
        /// Filled only during Load and Flush; Load sets it back to null when done.
        /// </summary>
        protected Dictionary<string, Dictionary<string, CacheItem>> m_archieve;

        private string m_FilePath = string.Empty;
        public DownloadDiscStorage(string filePath)
        {
            // Every instance starts with this same key, so instances writing one file share a
            // single entry unless the key is changed.
            m_archieveKey = "defaultArchieveKey";
            m_FilePath = filePath;
        }

        /// <summary>
        /// Any failure to open or deserialize, a missing file included, is swallowed and leaves
        /// m_archieve as it was before the call.
        /// </summary>
        public void LoadArchieve()
        {
            FileStream cacheFileStream = null;
            BinaryFormatter cacheBinaryFormatter = new BinaryFormatter();
            cacheBinaryFormatter.Binder = new ArchieveBinder();
            
            try
            {
                cacheFileStream = new FileStream(m_FilePath, FileMode.Open);
                m_archieve = (Dictionary < string , Dictionary < string , CacheItem >>)cacheBinaryFormatter.Deserialize(cacheFileStream);
            }
            catch (FileNotFoundException )
            {
            }
            catch (Exception )
            {                
            }
            finally
            {
                if (cacheFileStream != null)
                {
                    cacheFileStream.Close();
                }
            }
        }

        public override void Load()
        {
            m_data = null;
            LoadArchieve();

            // The archive may hold only other keys; then the empty dictionary below is used.
            if ((m_archieve != null) && (m_archieve.ContainsKey(m_archieveKey)))
            {
                m_data = m_archieve[m_archieveKey];
            }
            
            if (m_data == null)
            {
                m_data = new Dictionary<string, CacheItem>();   
            }

            // Other keys' entries are not kept in memory; Flush reloads them from the file.
            m_archieve = null; //free memory
        }
        
        public override void Flush()
        {
            // Rereading first keeps the entries of other keys that Load dropped.
            LoadArchieve();
            if (m_archieve == null)
            {
                m_archieve = new Dictionary<string,Dictionary<string,CacheItem>>();
            }
            if (m_archieve.ContainsKey(m_archieveKey))
            {
                m_archieve[m_archieveKey] = m_data;
            }
            else 
            {
                m_archieve.Add(m_archieveKey, m_data);
            }
            
            BinaryFormatter cacheBinaryFormatter = new BinaryFormatter();

            FileStream cacheFileStream = null;
            try
            {
                cacheFileStream = new FileStream(m_FilePath, FileMode.Create);
                cacheBinaryFormatter.Serialize(cacheFileStream, m_archieve);
                // Reached only after a successful write, so flushed items leave memory; if
                // Serialize throws, the exception is swallowed and m_data keeps its items.
                m_data = new Dictionary<string, CacheItem>();
            }
            catch (Exception )
            {
            }
            finally
            {
                if (cacheFileStream != null)
                {
                    cacheFileStream.Close();
                }
            }
        }

        /// <summary>
        /// Lets the archieve hold only the types of this product (the cache's and the catalogs') and the collections
        /// that they use: a changed file can't make the formatter create any other type.
        /// </summary>
        private class ArchieveBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The true argument makes an unknown type name throw instead of returning null.
                Type type = Assembly.Load(assemblyName).GetType(typeName, true);
                if (!IsArchieveType(type))
                {
                    throw new SerializationException(typeName + " is not a type of the cache archieve");
                }
                return type;
            }

            private static bool IsArchieveType(Type type)
            {
                // An array passes exactly when its element type does; string[] passes because
                // string does.
                if (type.IsArray)
                {
                    return IsArchieveType(type.GetElementType());
                }
                // Allows the default string comparer that a Dictionary with string keys is
                // serialized with.
                if (type == EqualityComparer<string>.Default.GetType())
                {
                    return true;
                }
                // Every type argument must pass and the definition must be one of three
                // collections: Dictionary<string, CacheItem> passes, while List<object> fails
                // because object is neither primitive, string nor in an Aldavo namespace.
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsArchieveType(argument))
                        {
                            return false;
                        }
                    }
                    type = type.GetGenericTypeDefinition();
                    return type == typeof(Dictionary<,>) || type == typeof(KeyValuePair<,>) || type == typeof(List<>);
                }
                // Remaining types pass only as primitives, string, or types whose namespace begins
                // with "Aldavo.".
                return type.IsPrimitive || type == typeof(string) || (type.Namespace != null && type.Namespace.StartsWith("Aldavo."));
            }
        }
    }

}
