using System.Windows.Forms;
using System.Xml;

namespace com.precise.registry.editor.Controls
{
    /// <summary>
    /// Tree node that carries a private copy of the XML element it represents.
    /// </summary>
    class PreciseTreeNode : TreeNode
    {
        // Data
        private XmlNode m_file;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="text">the text to display for this node. this text will be
        /// displayed in the tree and if this file is a directory it will also displayed on
        /// the dir content panel</param>
        /// <param name="imageIndex">the index of the image to display</param>
        /// <param name="selectedImageIndex">the index of the image to display when node is selected</param>
        public PreciseTreeNode(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        {
        }
        public void setXml(XmlNode file)
        {
            // A deep clone keeps later changes to the caller's node from affecting this node. A
            // null argument throws.
            m_file = file.CloneNode(true);
        }
    }
}
