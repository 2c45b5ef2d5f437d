/*
 * Holds a user name and password pair given to the constructor; both can be read and replaced
 * through properties. The fields start empty but keep any null that is passed in.
 */
using System.ComponentModel.DataAnnotations;


namespace SnapMgrContracts
{
    public class SchedulerCredententials
    {

        protected string m_strPassword = string.Empty;
        protected string m_strUserName = string.Empty;

        public SchedulerCredententials(string username, string password)
        {
            m_strUserName = username;
            m_strPassword = password;
        }

        public string UserName
        {
            get { return m_strUserName; }
            set { m_strUserName = value; }
        }

        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }
    }
}
