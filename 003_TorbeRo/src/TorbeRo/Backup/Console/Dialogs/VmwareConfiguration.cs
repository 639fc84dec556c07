/*
 * Shows an XmlDocument as a tree inside a BaseDialog. FillTreeView adds one expanded root per
 * top-level element, and XmlTreeNode.LoadNode builds each node recursively: element children
 * become child nodes and a text child becomes part of the label. An element named Options is built
 * by XmlDetailTreeNode instead, which turns each of its children into one key/value leaf line.
 */
using System.Xml;
using System;

namespace TorbeRo.Backup.Console.Dialogs
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public partial class VMwareConfiguration : BaseDialog
    {
        /// <summary>
        ///     Default ctor
        /// </summary>
        public VMwareConfiguration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Recursively fill our TreeView with data from xmldocument
        /// </summary>
        public void FillTreeView(XmlDocument xmlDocument)
        {
            // Only element children become roots, so the XML declaration and comments at document
            // level are skipped; only these roots are expanded.
            foreach (XmlNode xmlNode in xmlDocument.ChildNodes)
            {
                if (xmlNode.NodeType == XmlNodeType.Element)
                {
                    var node = new XmlTreeNode();
                    node.LoadNode(xmlNode);
                    node.Expand();
                    treeView.Nodes.Add(node);
                }
            }
        }
    }
}

/// <summary>
/// One generic node for our tree view 
/// </summary>
class XmlTreeNode : System.Windows.Forms.TreeNode
{
    /// <summary>
    /// Node value.
    /// </summary>
    protected XmlNode Node;

    /// <summary>
    /// Node value.
    /// </summary>
    public XmlNode GetNode()
    {
        return Node;
    }

    /// <summary>
    /// Sets node value and builds the node.
    /// </summary>
    public void LoadNode(XmlNode value)
    {
        Node = value;
        PopulateNode();
    }

    /// <summary>
    /// Init node
    /// </summary>
    protected virtual void PopulateNode()
    {
        string contentValue = string.Empty;
        // If there are several text children, the last one gives the label; other node types, such
        // as comments, are ignored.
        if (Node.HasChildNodes)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    XmlTreeNode newNode;
                    // Only the element name picks the subclass, so an Options element at any depth
                    // gets the flat key/value display.
                    if (node.Name == "Options")
                        newNode = new XmlDetailTreeNode();
                    else
                        newNode = new XmlTreeNode();

                    newNode.LoadNode(node);
                    Nodes.Add(newNode);
                }
                else if (node.NodeType == XmlNodeType.Text)
                {
                    contentValue = node.Value;
                }
            }
        }
        // For example, <Name>disk</Name> is labelled with strKeyEqValue filled with Name and disk,
        // while an element with no text shows only its name.
        Text = string.IsNullOrEmpty(contentValue)
                   ? Node.Name
                   : string.Format(TorbeRo.Backup.Console.Properties.Resources.strKeyEqValue, Node.Name, contentValue);
    }
}

/// <summary>
/// One option node with option key and option value element nodes
/// </summary>
class XmlDetailTreeNode : XmlTreeNode
{
    /// <summary>
    /// Init option node
    /// </summary>
    protected override void PopulateNode()
    {
        if (Node.HasChildNodes)
        {
            foreach (XmlNode node in Node.ChildNodes)
            {
                string nameValue = string.Empty;
                string contentValue = string.Empty;

                // Each child is read through its Key and Value child elements; a child with
                // neither, such as a text node, adds no line, and nothing below these children is
                // shown.
                var nameNode = node.SelectSingleNode("Key");
                if (nameNode != null)
                {
                    nameValue = nameNode.InnerText;
                }

                var contentNode = node.SelectSingleNode("Value");
                if (contentNode != null)
                {
                    contentValue = contentNode.InnerText;
                }

                if (!string.IsNullOrEmpty(nameValue) || !string.IsNullOrEmpty(contentValue))
                    Nodes.Add(new System.Windows.Forms.TreeNode(string.Format(TorbeRo.Backup.Console.Properties.Resources.strKeyEqValue, nameValue, contentValue)));
            }

        }
        Text = Node.Name;
    }
}
