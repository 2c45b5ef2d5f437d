/*
 * Holds short option strings, separators and a banner builder for cmdlet scripts. The option
 * constants hold abbreviations with no leading dash, and _dash and _space are separate constants
 * that a caller joins in. For example, _dash + _backupname + _space gives '-bk '. GetScriptHeader
 * returns a fixed comment banner around a given command name.
 */
using System;

namespace SnapMgrContracts
{
    /// <summary>
    /// Define cmdlet names
    /// </summary>
    public static class CmdletDef
    {
        /// <summary>
        /// Values are abbreviations that often differ from the member names: _server is 'svr',
        /// _retentiontype is 'rt' and _retaindays is 'rtdays'.
        /// </summary>
        public const string  _server                                                                                        = "svr";
        public const string  _dataset                                                                                         = "ds";
        public const string  _updatemirror                                                                                         = "updmir";
        public const string  _retentiontype                                                                                         = "rt";
        public const string  _retainbackups                                                                                         = "rtbackups";
        public const string  _retaindays                                                                                        = "rtdays"; 
        public const string  _postscritserver                                                                                         = "possvr";
        public const string  _postscriptcommand                                                                                         = "poscmd";
        public const string  _postscriptarguments                                                                                         = "posargs";
        public const string  _prescriptserver                                                                                         = "presvr";
        public const string  _prescriptcommand                                                                                         = "precmd";
        public const string  _prescriptarguments                                                                                         = "preargs";
        public const string  _backupname                                                                                         = "bk";
        public const string  _policyid                                                                                        = "pid";
        /// <summary>
        /// _vmid and _vmname hold 'resid' and 'resname', resource-style names rather than the 'vm'
        /// in the member names.
        /// </summary>
        public const string  _vmid                                                                                        = "resid";
        public const string  _vmname                                                                                        = "resname";
        public const string  _restorelastbackup                                                                                         = "rstlast";
        public const string  _onlineafterrestore                                                                                         = "online";
        public const string  _disableverifysnap                                                                                         = "disableverifysnap";
        /// <summary>
        /// _latestbackup and the next three use short codes ('lb', 'assb', 'ccb', 'ddb'), and _host
        /// is the single letter 'h'.
        /// </summary>
        public const string  _latestbackup = "lb";
        public const string _allowsavedstatebackup                                                                           = "assb";
        public const string _crashconsistentbackup                                                                           = "ccb";
        public const string _disabledistributedbackup = "ddb";
        public const string _host = "h";
        public const string _schedulejpbid = "scid";
        /// <summary>
        /// _newbackup and _restorebackup are hyphenated verb-noun strings rather than option
        /// abbreviations.
        /// </summary>
        public const string _newbackup = "new-backup";
        public const string _restorebackup = "restore-backup";
        public const string _dash = "-";
        public const string _space = " ";
        public const string _alt_host = "rsttoalthost";
        public const string _vmpath = "vmpath";
        public const string _sspath = "sspath";
        public const string _vhd = "vhd";
        public const string _snapvaultupdate = "svu";
        public const string _snapvaultlabel = "svl";

        /// <summary>
        /// Builds the banner from seven appended pieces, each ending with Environment.NewLine. The
        /// first six are lines that all start with '#', the second being the title; the last is an
        /// empty line. With cmdname 'Backup', the title reads '# Backup Script ' with a trailing
        /// space. A null cmdname concatenates as empty text, giving '#  Script '.
        /// </summary>
        public static string GetScriptHeader(string cmdname)
        {
            string scriptcommand = "# ------------------------------------------------------------------------------" + Environment.NewLine;
            scriptcommand += "# " + cmdname + " Script " + Environment.NewLine;
            scriptcommand += "# ------------------------------------------------------------------------------" + Environment.NewLine;
            scriptcommand += "#" + Environment.NewLine;
            scriptcommand += "# For additional help on cmdlet usage, type get-help <cmdlet name>" + Environment.NewLine;
            scriptcommand += "# ------------------------------------------------------------------------------" + Environment.NewLine;
            // This extra newline leaves a blank line after the banner, so anything appended next
            // starts apart from the comment lines.
            scriptcommand += System.Environment.NewLine;
            return scriptcommand;
        }        
    }
}
