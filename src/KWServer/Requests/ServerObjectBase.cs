using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace KWServer.Requests
{
    /// <summary>
    /// An object filled from server JSON. Subclasses name their keys and fields in AddMappings.
    /// </summary>
    [Serializable]
    public class ServerObjectBase
    {
        [NonSerialized] private Dictionary<string, FieldInfo> m_mappings;

        protected virtual void AddMappings()
        {
        }

        /// <summary>
        /// Maps key to the field the expression names (a field of this object). readOnly true
        /// would keep the field out of what is sent back; nothing is sent, so it changes nothing.
        /// </summary>
        protected void AddMapping<T>(string key, Expression<Func<T>> field, bool readOnly = false)
        {
            m_mappings[key] = (FieldInfo)((MemberExpression)field.Body).Member;
        }

        /// <summary>
        /// Sets each mapped field whose key the object holds; a missing key keeps the field as it
        /// is.
        /// </summary>
        public void FromJson(string json)
        {
            Read(JObject.Parse(json));
        }

        public virtual bool IsNewer(ServerObjectBase other)
        {
            return false;
        }

        private void Read(JObject json)
        {
            if (m_mappings == null)
            {
                m_mappings = new Dictionary<string, FieldInfo>();
                AddMappings();
            }

            foreach (KeyValuePair<string, FieldInfo> mapping in m_mappings)
            {
                JToken token = json[mapping.Key];
                if (token != null)
                {
                    mapping.Value.SetValue(this, ToValue(token, mapping.Value.FieldType));
                }
            }
        }

        private static object ToValue(JToken token, Type type)
        {
            if (typeof(ServerObjectBase).IsAssignableFrom(type))
            {
                ServerObjectBase value = (ServerObjectBase)Activator.CreateInstance(type);
                value.Read((JObject)token);
                return value;
            }

            Type elementType = type.GetElementType();
            if (type.IsArray && typeof(ServerObjectBase).IsAssignableFrom(elementType))
            {
                JArray items = (JArray)token;
                Array values = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    values.SetValue(ToValue(items[i], elementType), i);
                }
                return values;
            }

            return token.ToObject(type);
        }
    }
}
