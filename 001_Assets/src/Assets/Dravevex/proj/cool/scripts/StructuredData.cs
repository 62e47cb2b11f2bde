/*
 * Holds a JSON-like tree of nested Dictionary<string, object> and List<object> values, read from
 * and written to JSON with MiniJSON. The getters resolve dotted paths such as "a.b.c" through
 * GetObject, walking nested dictionaries and returning the caller's default when a step is missing
 * or the value has the wrong type. SetValue only replaces keys that already exist, while
 * SetAddValue also creates missing dictionaries along the path. AddValue together with
 * BeginObject/EndObject and BeginList/EndList builds a tree in order: each Begin adds a container
 * to the current target and pushes it on mInsertStack, and the matching End pops it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Utils
{
    public class StructuredData
    {
        private Dictionary<string, object> mRoot = new Dictionary<string, object>();
        /// <summary>
        /// Containers opened by BeginObject and BeginList; the last entry receives AddValue writes,
        /// and the root receives them when the stack is empty.
        /// </summary>
        private List<object> mInsertStack = new List<object>();

        public StructuredData()
        {
        }

        public StructuredData(Dictionary<string, object> root)
        {
            // Keeps the dictionary itself, so changes made through this object show up in the
            // caller's dictionary.
            this.mRoot = root;
        }

        public StructuredData(string json)
        {
            this.Deserialize(json);
        }

        public Dictionary<string, object> Root
        {
            get
            {
                return this.mRoot;
            }
            set
            {
                this.mRoot = value;
            }
        }

        //Implicit casts to the base dictionary type
        static public implicit operator Dictionary<string, object>(Utils.StructuredData data)
        {
            // Returns the root itself, not a copy.
            return data.mRoot;
        }

        public void DebugPrint()
        {
            Debug.Log(this.Serialize());
        }

        public string Serialize()
        {
            return Json.Serialize(this.mRoot);
        }

        public virtual void Deserialize(string szData)
        {
            // Anything that does not come back as a dictionary, such as a top-level JSON array or
            // text that cannot be parsed, leaves an empty root.
            this.mRoot = Json.Deserialize(szData) as Dictionary<string, object>;
            if (this.mRoot == null)
            {
                Debug.Log("Invalid JSON");
                this.mRoot = new Dictionary<string, object>();
            }
        }

        public int GetInt(string path, int defaultValue)
        {
            object val = this.GetObject(path);
            int intResult = 0;
            // Parses the value's text, so 42, a long 42 and the string "42" all give 42, while 3.5
            // or "abc" fall back to defaultValue.
            if (val != null && int.TryParse(val.ToString(), out intResult))
            {
                return intResult;
            }

            return defaultValue;
        }

        public double GetNumber(string path, double defaultValue)
        {
            object val = this.GetObject(path);
            double result = 0;
            if (val != null && double.TryParse(val.ToString(), out result))
            {
                return result;
            }

            return defaultValue;
        }

        public string GetString(string path, string defaultValue)
        {
            object val = this.GetObject(path);
            // Only an actual string matches; a number stored at the path returns defaultValue.
            if (val is string)
            {
                return (string)val;
            }

            return defaultValue;
        }

        public bool GetBool(string path, bool defaultValue)
        {
            object val = this.GetObject(path);
            // Only an actual bool matches; the string "true" returns defaultValue.
            if (val is bool)
            {
                return (bool)val;
            }

            return defaultValue;
        }

        public List<string> GetStringList(string path)
        {
            object val = this.GetObject(path);
            if (val is List<string>)
            {
                return (List<string>)val;
            }
            else if (val is List<object>)
            {
                // Each element is converted with ToString, so numbers become their text.
                return ((List<System.Object>)val).ConvertAll<string>(i => i.ToString());
            }

            return null;
        }

        public List<int> GetIntList(string path)
        {
            object val = this.GetObject(path);
            if (val is List<long>)
            {
                return ((List<Int64>)val).ConvertAll<int>(i => (int)i);
            }
            else if (val is List<int>)
            {
                return (List<int>)val;
            }
            else if (val is List<object>)
            {
                // Converts through double and truncates, so 2.9 becomes 2.
                return ((List<System.Object>)val).ConvertAll<int>(i => (int)Convert.ToDouble(i));
            }

            return null;
        }

        public List<object> GetList(string path)
        {
            object val = this.GetObject(path);
            if (val is List<object>)
            {
                return val as List<object>;
            }

            return null;
        }

        public StructuredData GetStructuredData(string path)
        {
            object val = this.GetObject(path);
            if (val is Dictionary<string, object>)
            {
                // The wrapper shares the nested dictionary, so writes through it change this tree.
                return new StructuredData(val as Dictionary<string, object>);
            }

            return null;
        }

        private object GetObject(string path)
        {
            string key = string.Empty;
            return GetObject(path, out key);
        }

        private object GetObject(string path, out string key)
        {
            string[] keys = path.Split(new char[] { '.' });

            Dictionary<string, object> dictionary = this.mRoot;

            // Every segment except the last must name a nested dictionary; for "a.b.c" it walks
            // into a, then b, and looks up c.
            for (int i = 0; i < keys.Length - 1; ++i)
            {
                if (dictionary.ContainsKey(keys[i]) && dictionary[keys[i]] is Dictionary<string, object>)
                {
                    dictionary = (Dictionary<string, object>)dictionary[keys[i]];
                }
                else
                {
                    key = string.Empty;
                    return null;
                }
            }

            // key holds the final segment on success and the empty string on every failure.
            key = keys.Last();
            
            if (dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }

            key = string.Empty;
            return null;
        }

        public void SetAddValue(string path, object val)
        {
            // Tries replacement first; missing levels are built only when the path does not
            // already exist.
            if (this.SetValue(path, val))
            {
                //Were good, it existed
                return;
            }

            string[] keys = path.Split(new char[] { '.' });

            Dictionary<string, object> dictionary = this.mRoot;

            for (int i = 0; i < keys.Length - 1; ++i)
            {
                string key = keys[i];

                // An intermediate value that exists but is not a dictionary gets replaced.
                // Example: with {"a":5}, SetAddValue("a.b", 1) gives {"a":{"b":1}}.
                if (dictionary.ContainsKey(key) && dictionary[key] is Dictionary<string, object>)
                {
                    dictionary = (Dictionary<string, object>)dictionary[key];
                }
                else
                {
                    //Create a new dictionary
                    dictionary[key] = new Dictionary<string, object>();
                    dictionary = (Dictionary<string, object>)dictionary[key];
                }
            }

            dictionary[keys.Last()] = val;
        }

        public bool SetValue(string path, object val)
        {
            string[] keys = path.Split(new char[] { '.' });

            Dictionary<string, object> dictionary = this.mRoot;

            for (int i = 0; i < keys.Length - 1; ++i)
            {
                if (dictionary.ContainsKey(keys[i]) && dictionary[keys[i]] is Dictionary<string, object>)
                {
                    dictionary = (Dictionary<string, object>)dictionary[keys[i]];
                }
                else
                {
                    return false;
                }
            }

            string key = keys.Last();

            // Returns false without writing when the final key is missing, so new keys need
            // SetAddValue.
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = val;
                return true;
            }
            
            return false;
        }

        public void AddValue(string key, object val)
        {
            object insertTarget = this.mRoot;
            if (this.mInsertStack.Count > 0)
            {
                insertTarget = this.mInsertStack[this.mInsertStack.Count - 1];
            }

            // Inside a list the key is ignored and the value is appended; any other kind of target
            // drops the value.
            if (insertTarget is Dictionary<string, object>)
            {
                ((Dictionary<string, object>)insertTarget)[key] = val;
            }
            else if (insertTarget is List<object>)
            {
                ((List<object>)insertTarget).Add(val);
            }
        }

        public void BeginObject(string key)
        {
            Dictionary<string, object> val = new Dictionary<string, object>();
            // Adds the new container to the current target before pushing it, so BeginObject("a"),
            // AddValue("x", 1), EndObject() yields {"a":{"x":1}}.
            this.AddValue(key, val);
            this.mInsertStack.Add(val);
        }

        public void EndObject()
        {
            // An extra End call logs an error and leaves the stack unchanged.
            if (this.mInsertStack.Count == 0)
            {
                Debug.LogError("EndObject Overrun");
                return;
            }

            // Pops whatever is on top, and nothing checks which Begin call opened it, so EndObject
            // and EndList can close either kind.
            this.mInsertStack.RemoveAt(this.mInsertStack.Count - 1);
        }

        public void BeginList(string key)
        {
            List<object> val = new List<object>();
            this.AddValue(key, val);
            this.mInsertStack.Add(val);
        }

        public void EndList()
        {
            if (this.mInsertStack.Count == 0)
            {
                Debug.LogError("EndList Overrun");
                return;
            }

            this.mInsertStack.RemoveAt(this.mInsertStack.Count - 1);
        }
    }
}
