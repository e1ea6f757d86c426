/*
 * Persists items to one file through BinaryFormatter. The file holds a dictionary of archives
 * keyed by archive key, each a dictionary of items, so several caches with different keys can
 * share a file. Load reads the whole file and keeps only this key's items. Flush re-reads the
 * file, replaces this key's entry with the current items and rewrites the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace Aldavo.Cache.Storage
{
    public class DownloadDiscStorage : BaseStorage
    {
        protected Dictionary<string, Dictionary<string, CacheItem>> m_archieve;

        private string m_FilePath = string.Empty;
        public DownloadDiscStorage(string filePath)
        {
            m_archieveKey = "defaultArchieveKey";
            m_FilePath = filePath;
        }

        public void LoadArchieve()
        {
            FileStream cacheFileStream = null;
            BinaryFormatter cacheBinaryFormatter = new BinaryFormatter();
            
            try
            {
                cacheFileStream = new FileStream(m_FilePath, FileMode.Open);
                // Any failure, a missing file included, is ignored, and m_archieve keeps the value
                // it had before.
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

            if ((m_archieve != null) && (m_archieve.ContainsKey(m_archieveKey)))
            {
                m_data = m_archieve[m_archieveKey];
            }
            
            // A missing file, an unreadable file or an absent key all leave an empty item set.
            if (m_data == null)
            {
                m_data = new Dictionary<string, CacheItem>();   
            }

            m_archieve = null; //free memory
        }
        
        public override void Flush()
        {
            // Re-reading first keeps the other keys' archives: a file holding "a" and "b" that is
            // flushed under "b" still holds "a".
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
                // FileMode.Create truncates any existing file before the whole archive set is
                // written.
                cacheFileStream = new FileStream(m_FilePath, FileMode.Create);
                cacheBinaryFormatter.Serialize(cacheFileStream, m_archieve);
                // Only after a successful write does storage start a new empty item set; on
                // failure m_data keeps its items.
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
    }

}
