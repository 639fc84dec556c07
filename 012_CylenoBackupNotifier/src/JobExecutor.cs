/*
 * Runs a job given as XML text: each top-level element must be a job element, and each of its
 * command elements is handed in order to a CommandExecutor that writes that command's result to
 * standard output. The run ends with "(done)" on success or, after logging and an XML error on
 * standard error, with "(error)" on the first failure. ErrorAdapter and OutputAdapter are looked
 * up by type in the container, so both must be registered before Execute is called.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Cyleno.Backup.Common;

namespace Cyleno.Backup.Notifier
{
    internal class JobExecutor : IComponent
    {
        private readonly IComponents _components;
        private readonly ICommands _commands;

        public JobExecutor(IComponents components)
        {
            Log.Message("[NOTIFIER] Creating component (TypeName='{0}', Id='{1}')", GetType().Name, Id.ToString(@"B").ToUpper());

            if (components == null)
            {
                throw new ArgumentNullException(@"components");
            }

            _components = components;
            _commands = new Commands();
        }

        public ICommands Commands
        {
            get { return _commands; }
        }

        public void Execute(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                // This check is outside the try block, so blank input throws to the caller instead
                // of producing "(error)".
                throw new ArgumentNullException(@"xml");
            }

            ErrorAdapter errorAdapter = _components.Find<ErrorAdapter>();

            OutputAdapter outputAdapter = _components.Find<OutputAdapter>();

            try
            {
                CommandExecutor commandExecutor = new CommandExecutor(outputAdapter, _commands);

                using (StringReader stringReader = new StringReader(xml))
                using (XmlTextReader xmlReader = new XmlTextReader(stringReader))
                {
                    // With no resolver, external DTDs and entities referenced by the text are not
                    // fetched.
                    xmlReader.XmlResolver = null;

                    while (xmlReader.Read())
                    {
                        XElement element = XElement.Load(xmlReader);

                        if (element.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        if (string.Compare(element.Name.LocalName, @"job", StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            throw new RuntimeException(@"Unknown XML-element '{0}' in job", element.Name.LocalName);
                        }

                        foreach (XElement command in element.Elements(@"command", true))
                        {
                            // A failing command stops the rest of the job; results already written
                            // by earlier commands stay on standard output.
                            commandExecutor.Execute(command);
                        }
                    }
                }

                outputAdapter.WriteLine(@"(done)");
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
                errorAdapter.WriteLine(ex);
                outputAdapter.WriteLine(@"(error)");
            }
        }

        public Guid Id
        {
            get { return new Guid(@"{C34D7880-1DE9-49BC-95C1-5868A7C96F7F}"); }
        }
    }
}
