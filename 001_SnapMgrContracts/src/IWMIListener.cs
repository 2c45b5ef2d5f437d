/*
 * Shapes a WMI listener: a ManagementEventWatcher, get and set query strings, and an eventArrived
 * event; the WMIEventArrived method matches the watcher's EventArrived handler signature.
 */
using System.Management;
using SMCoreContracts;

namespace SnapMgrContracts
{
    public delegate void WMIEventArrived(object sender, WMIEventArrivedEventArgs e);

    public interface IWMIListener
    {
        string Getquerystr
        {
            get;set;
        }
        string Setquerystr
        {
            get;
            set;
        }

        ManagementEventWatcher eventWatcher
        {
            get;
        }

        event WMIEventArrived eventArrived;

        void GetData();
        void Initialize();
        void WMIEventArrived(object sender, EventArrivedEventArgs e);
    }
}
