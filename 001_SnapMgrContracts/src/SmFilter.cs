/*
 * Recursive filter node made of four strings plus a list of child SmFilter nodes. The nodes can
 * nest to any depth, and the list starts empty.
 */
using System.Collections.Generic;

#region Using Directives
#endregion

namespace SnapMgrContracts
{
    public class SmFilter
    {
        public string Logic { get; set; }
        public List<SmFilter> Filters { get; set; }
        public string Field { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }

        public SmFilter()
        {
            Filters = new List<SmFilter>();
        }
    }
}
