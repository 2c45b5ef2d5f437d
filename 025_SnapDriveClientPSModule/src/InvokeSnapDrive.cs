/*
 * A cmdlet that accepts a mandatory Request of any type but has an empty ProcessRecord, so a run
 * only writes its begin and end debug messages and sends nothing.
 */
using System.Management.Automation;

namespace SnapDrive.Client.PSModule
{
	public class InvokeSnapDrive : SdCmdlet
	{
		// request is an object can contain any of the request.
		[Parameter (Position = 0, Mandatory = true, ValueFromPipelineByPropertyName = true)]
		public object Request
		{
			get;
			set;
		}

		#region Cmdlet Handlers

		protected override void BeginProcessing ()
		{
			WriteDebug (string.Format ("{0} begin processing", this.MyCmdletName));
			base.BeginProcessing ();
		}
		
		protected override void ProcessRecord ()
		{
		}
		
		protected override void EndProcessing ()
		{
			WriteDebug ("dismount-sisnapshot end processing");
			base.EndProcessing ();
		}
		#endregion
	}
}
