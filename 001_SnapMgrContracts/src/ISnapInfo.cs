/*
 * Describes a list of named hyperlinks in a shape XmlSerializer can read and write, with each link
 * holding a name string and a link string.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SnapMgrContracts
{
    [System.Serializable]
    public class DashBoardHyperLinkInfo
    {
        /// <summary>
        /// XmlElement on a list makes each entry a repeated hyperlink element directly under the
        /// parent, with no wrapping list element. The backing list starts empty, so an unset
        /// instance serializes with no hyperlink elements.
        /// </summary>
        [XmlElement("hyperlink")]
        public List<DashBoardHyperLink> DashBoardHyperLinks
        {
            get { return m_DashBoardHyperLinks; }
            set { m_DashBoardHyperLinks = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        protected List<DashBoardHyperLink> m_DashBoardHyperLinks = new List<DashBoardHyperLink>();
    }
    [Serializable]
    public class DashBoardHyperLink
    {
        [XmlElement("name")]
        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        [XmlElement("link")]
        public String HyperLink
        {
            get { return m_strHyperLink; }
            set { m_strHyperLink = value; }
        }


        [XmlIgnore]
        protected String m_strName = String.Empty;
        [XmlIgnore]
        protected String m_strHyperLink = String.Empty;
    }

}
