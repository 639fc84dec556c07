using System;
using System.Collections.Generic;
using System.Text;

namespace TorbeRo.Base.HttpUtil
{
    /// <summary>
    /// Writes the policy document of a browser-form upload (JSON). OpenObject opens an object and OpenArray an
    /// array, each closed when the returned handle is disposed; WriteField writes a text field
    /// and WriteName a field whose value is the object or array opened next. ToString gives the text.
    /// </summary>
    public class XmlBuilder
    {
        private readonly StringBuilder text = new StringBuilder();
        private readonly Stack<bool> hasItems = new Stack<bool>();
        private bool afterName;

        public IDisposable OpenObject()
        {
            return Open('{', '}');
        }

        public IDisposable OpenArray()
        {
            return Open('[', ']');
        }

        public void WriteField(string name, string value)
        {
            Separate();
            AppendString(name);
            text.Append(':');
            AppendString(value);
        }

        public void WriteName(string name)
        {
            Separate();
            AppendString(name);
            text.Append(':');
            afterName = true;
        }

        public override string ToString()
        {
            return text.ToString();
        }

        private IDisposable Open(char open, char close)
        {
            Separate();
            text.Append(open);
            hasItems.Push(false);
            return new Closer(this, close);
        }

        private void Separate()
        {
            if (afterName)
            {
                afterName = false;
                return;
            }
            if (hasItems.Count == 0)
                return;
            if (hasItems.Pop())
                text.Append(',');
            hasItems.Push(true);
        }

        private void AppendString(string value)
        {
            text.Append('"');
            foreach (char ch in value ?? string.Empty)
            {
                switch (ch)
                {
                    case '"': text.Append("\\\""); break;
                    case '\\': text.Append("\\\\"); break;
                    case '\n': text.Append("\\n"); break;
                    case '\r': text.Append("\\r"); break;
                    case '\t': text.Append("\\t"); break;
                    default:
                        if (ch < ' ')
                            text.Append("\\u").Append(((int)ch).ToString("x4"));
                        else
                            text.Append(ch);
                        break;
                }
            }
            text.Append('"');
        }

        private sealed class Closer : IDisposable
        {
            private readonly XmlBuilder owner;
            private readonly char close;
            private bool closed;

            public Closer(XmlBuilder owner, char close)
            {
                this.owner = owner;
                this.close = close;
            }

            public void Dispose()
            {
                if (closed)
                    return;
                closed = true;
                owner.hasItems.Pop();
                owner.text.Append(close);
            }
        }
    }
}
