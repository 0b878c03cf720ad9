// Stand-in for JWMD.Registry, the device registry library. The registry is kept in one XML file
// whose path is read from the environment variable JWMD_REGISTRY (default: registry.xml in the
// current folder). As on the device, key and value names keep their case and are matched
// ignoring case; a full key starts with HKEY_LOCAL_MACHINE and may use '\' or '/'.
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace JWMD.Registry
{
    public static class IO
    {
        public enum RegistryRoots { HKLM }

        /// <summary>Returns the value's text, or null where the key or the value is missing.</summary>
        public static object GetRegValue(string fullKey, string name)
        {
            XmlElement value = Find(Find(Load().DocumentElement, fullKey, false), name, "value");
            return value == null ? null : value.InnerText;
        }

        /// <summary>Writes the value, creating the key and its parents where they are missing.</summary>
        public static void SetRegValue(string fullKey, string name, object value)
        {
            XmlDocument doc = Load();
            XmlElement key = Find(doc.DocumentElement, fullKey, true);
            XmlElement element = Find(key, name, "value");
            if (element == null)
            {
                element = (XmlElement)key.AppendChild(doc.CreateElement("value"));
                element.SetAttribute("name", name);
            }
            element.InnerText = value.ToString();
            doc.Save(FileName);
        }

        public static bool IsNameExists(string fullKey, string name)
        {
            return GetRegValue(fullKey, name) != null;
        }

        public static bool IsKeyExists(RegistryRoots root, string key)
        {
            return Find(Load().DocumentElement, Root + key, false) != null;
        }

        public static void CreateKey(RegistryRoots root, string parentKey, string name)
        {
            XmlDocument doc = Load();
            Find(doc.DocumentElement, Root + parentKey + "\\" + name, true);
            doc.Save(FileName);
        }

        /// <summary>Returns each child key as key + "\" + child name, in the caller's spelling of key.</summary>
        public static ArrayList GetSubKeys(RegistryRoots root, string key)
        {
            ArrayList list = new ArrayList();
            XmlElement parent = Find(Load().DocumentElement, Root + key, false);
            if (parent != null)
            {
                foreach (XmlElement child in parent.SelectNodes("key"))
                {
                    list.Add(key + "\\" + child.GetAttribute("name"));
                }
            }
            return list;
        }

        private const string Root = "HKEY_LOCAL_MACHINE\\";

        private static string FileName
        {
            get { return Environment.GetEnvironmentVariable("JWMD_REGISTRY") ?? "registry.xml"; }
        }

        private static XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(FileName))
            {
                doc.Load(FileName);
            }
            else
            {
                doc.AppendChild(doc.CreateElement("registry"));
            }
            return doc;
        }

        /// <summary>Walks the key path from the file's root (null where a key is missing, unless create).</summary>
        private static XmlElement Find(XmlElement node, string path, bool create)
        {
            foreach (string part in path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                XmlElement child = Find(node, part, "key");
                if (child == null && create)
                {
                    child = (XmlElement)node.AppendChild(node.OwnerDocument.CreateElement("key"));
                    child.SetAttribute("name", part);
                }
                node = child;
            }
            return node;
        }

        private static XmlElement Find(XmlElement node, string name, string kind)
        {
            if (node != null)
            {
                foreach (XmlElement child in node.SelectNodes(kind))
                {
                    if (string.Equals(child.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return child;
                    }
                }
            }
            return null;
        }
    }
}
