/*
 * Base of every result type. The generic Deserialize walks the nodes of one named element and
 * hands each to the subclass's CheckReadElement. It stops on that element's end tag or at the end
 * of input.
 */
using System.Xml;

namespace TorbeRo.Backup.Engine.TwitterAPI.Results
{
    public abstract class ResultInfo
    {
        protected abstract bool CheckReadElement(XmlReader reader);

        public static T Deserialize<T>(XmlReader reader, string tagName) where T : ResultInfo, new()
        {
            if (!reader.IsStartElement(tagName))
                return null;

            T result = new T();
            if (reader.IsEmptyElement || !reader.Read())
                return result;
            while (!(reader.Name == tagName && reader.NodeType == XmlNodeType.EndElement))
            {
                // True means the override has already moved the reader; false makes the loop step
                // one node itself.
                if (!result.CheckReadElement(reader) && !reader.Read())
                    break;
            }
            return result;
        }
    }
}
