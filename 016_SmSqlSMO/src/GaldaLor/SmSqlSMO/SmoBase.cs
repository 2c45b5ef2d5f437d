namespace GaldaLor.SmSqlSMO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	
	using Microsoft.SqlServer.Management.Smo;
	using Microsoft.SqlServer.Management.Common;

    using SMCoreContracts;

    using SnapMgrContracts;
    using SnapMgrHelper;

    using GaldaLor.SnapManager;
    using global::SnapManager.Rbac;

	/// <summary>
	/// Base class for SMO based operations against a SQL Server instance.
	/// </summary>
    public abstract class SmoBase
    {
        #region Data Members

        /// <summary>
        /// Tailored server connection object
        /// </summary>
        protected ServerConnection      ServerConnection;

        /// <summary>
        /// Root server object of SMO hierarchy
        /// </summary>
        protected Server                Server;

        /// <summary>
        /// windows-sql login
        /// </summary>
        protected SmAuth                SmAuth;

        /// <summary>
        /// Stores the owner of the process
        /// </summary>
        public string szOwner;

        /// <summary>
        /// Object for maintaining result of any operation.
        /// </summary>
        /// <remarks> Make sure this object is initialized accordingly.</remarks>
        public SMResult                 Result;

        #endregion

        #region Methods

        /// <summary>
        /// Checks if logged in user is system admin
        /// </summary>
        /// <returns></returns>
        public bool IsOwnerSysadmin()
        {
            // Only the All and SALogin profiles count as sysadmin; any narrower profile returns
            // false even if the login has partial admin rights.
            return ((ServerConnection.UserProfile == ServerUserProfiles.All) || (ServerConnection.UserProfile == ServerUserProfiles.SALogin));
        }

        /// <summary>
        /// Checks if sql server is in a cluster environment
        /// </summary>
        /// <returns>true for sql server is in cluster environment; false otherwise</returns>
        public bool IsClusteredSqlServer()
        {
            // Reads the property from the live Server object, so it queries the instance when it
            // is first fetched and fails if the connection cannot open.
            return (Server.IsClustered);
        }

        /// <summary>
        /// A queryTimeout of 0 keeps the SMO default statement timeout; any other value overrides
        /// it. ConnectTimeout is always replaced with SmSqlHelper.SQL_CONNECTION_TIMEOUT.
        /// </summary>
        protected SmoBase(string sqlInstance, SmAuth smAuth, int queryTimeout=0)
        {
            LogManager.Log(eLogLevel.Verbose, "Connecting to SQL Server: [{0}]", sqlInstance);

            SmAuth = smAuth;

            // With no user name the connection uses the process identity, the smsql service
            // account, through integrated security.
            if (smAuth != null && !string.IsNullOrEmpty(smAuth.UserName))
            {
                ServerConnection = GetServerConnectionInUserContext(sqlInstance, smAuth);
            }
            else
            {
                LogManager.Log(eLogLevel.Verbose, "No login information found, using smsql service account to connect to sql server...");

                ServerConnection = new ServerConnection(sqlInstance);
            }

            if (queryTimeout != 0)
            {
                ServerConnection.StatementTimeout = queryTimeout;
            }

            // Set timeout for server connection.
            ServerConnection.ConnectTimeout = SmSqlHelper.SQL_CONNECTION_TIMEOUT;
            
			// Each SmoBase opens its own physical connection, so an impersonated or SQL login is
			// never handed a pooled connection opened under another identity.
			ServerConnection.NonPooledConnection = true;

            Server = new Server(ServerConnection);

            // Initialize our default result class
            Result = new SMResult();
        }

        /// <summary>
        /// Always returns a usable connection. Incomplete credentials or a password that fails to
        /// decrypt fall back silently to the service account instead of throwing.
        /// </summary>
        public static ServerConnection GetServerConnectionInUserContext(string sqlInstance, SmAuth smAuth)
        {
            ServerConnection serverConnection = new ServerConnection{ServerInstance = sqlInstance};

            if (smAuth == null || string.IsNullOrEmpty(smAuth.UserName) || string.IsNullOrEmpty(smAuth.Passpharse))
            {
                LogManager.Log(eLogLevel.Verbose, "Login information is incomplete, using smsql service account to connect to sql server...");

                return serverConnection;
            }

            // Decrypt password.
            var szPassword = SmEncryption.Decrypt(smAuth.UserName.ToLower(), smAuth.Passpharse);

            // An empty decrypt result is treated the same as missing credentials, so a login that
            // has no password cannot connect with these settings.
            if (string.IsNullOrEmpty(szPassword))
            {
                return serverConnection;
            }

            #region build connection string

            // If the Auth mode is Windows
			if (smAuth.AuthMode == SmAuthMode.Windows)
            {
                var userName = smAuth.UserName;

                if (smAuth.UserName.Contains("\\"))
                {
                    var userNameSplitted = smAuth.UserName.Split('\\');

                    userName = userNameSplitted[1] + "@" + userNameSplitted[0];
                } 

                // ConnectAsUser impersonates the Windows account while the connection opens. That
                // account needs rights to log on to this host.
                serverConnection.ConnectAsUser = true;

				serverConnection.ConnectAsUserName = userName;

				serverConnection.ConnectAsUserPassword = szPassword;
            }
            else
            {
                // Currently we are trying to access the SQL with SQL credentials which
                // are created in windows (Mixed) mode.
                serverConnection.LoginSecure = false;

                serverConnection.Login = smAuth.UserName;

                serverConnection.Password = szPassword;                           
            }
            #endregion

            return serverConnection;
        }

        /// <summary>
        /// The copy constructor.
        /// </summary>
        /// <param name="smo"></param>
        protected SmoBase(SmoBase smo)
        {
            // Shares the same connection and Server object rather than copying them, so timeouts
            // or an open connection on one affect the other. Result is not copied and stays null
            // here.
            Server = smo.Server;
            ServerConnection = smo.ServerConnection;
            SmAuth = smo.SmAuth;
        }

        /// <summary>
        /// Leaves every field null; the caller must set them before calling any member.
        /// </summary>
        public SmoBase() { }

        public void ExecuteSqlCommand(string sqlCommand)
        {
            try
            {
                ServerConnection.ExecuteWithResults(sqlCommand);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                
                // throw ex resets the stack trace to this frame, so the original throw site only
                // appears in the logged message.
                throw ex;
            }
        }

        /// <summary>
        /// Returns only the first row of the first table, keyed by column name. An empty result set
        /// throws IndexOutOfRange, which is logged and rethrown.
        /// </summary>
        public Dictionary<string, string> ExecuteQueryWithResults(string sqlCommand)
        {
            var dictionary = new Dictionary<string, string>();

            try
            {
                LogManager.Log(eLogLevel.Verbose, sqlCommand);

                var dataSet = ServerConnection.ExecuteWithResults(sqlCommand);

                foreach (DataColumn column in dataSet.Tables[0].Columns)
                {
                    dictionary[column.ColumnName] = dataSet.Tables[0].Rows[0][column].ToString();
                }
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);

                throw ex;
            }

            return dictionary;
        }

        /// <summary>
        /// Maps the first column to the second, one entry per row. Duplicate keys keep the earliest
        /// row because rows are walked last to first.
        /// </summary>
        public Dictionary<string, string> ExecuteQueryWithMultipleRowsResults(string sqlCommand)
        {
            var dictionary = new Dictionary<string, string>();

            try
            {
                LogManager.Log(eLogLevel.Verbose, sqlCommand);

                var dataSet = ServerConnection.ExecuteWithResults(sqlCommand);

                // Get rows in reverse order so that [databases] gets assigned views database first and then others.
                // This is required for AGDB Gan view where you have to get path for database with view _DATABASES first and then others as DB may be hosted on different server.
                for (var rowIdx = dataSet.Tables[0].Rows.Count; rowIdx > 0; rowIdx--)
                {
                    dictionary[dataSet.Tables[0].Rows[rowIdx - 1][0].ToString()] = dataSet.Tables[0].Rows[rowIdx - 1][1].ToString();
                }
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
                throw ex;
            }

            return dictionary;
        }

        public DataSet ExecuteQueryWithDataSetResults(string sqlCommand)
        {
            var dataSet = new DataSet();

            try
            {
                LogManager.Log(eLogLevel.Verbose, sqlCommand);

                dataSet = ServerConnection.ExecuteWithResults(sqlCommand);

                displayDataSetResult(dataSet);
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);

                throw ex;
            }

            return dataSet;
        }

        /// <summary>
        /// Returns true only if at least one table had at least one row. Logging errors are
        /// swallowed and reported as false.
        /// </summary>
        public bool displayDataSetResult(DataSet dsres)
        {
            if (dsres == null)
                return false;

            bool OperationSucceeded = false;

            try
            {
                int iCount = 1;

                foreach (DataTable table in dsres.Tables)
                {
                    string resultStr = string.Format(">>> Result set {0}", iCount);

                    LogManager.Log(eLogLevel.Verbose, resultStr);

                    string column_data = string.Empty;

                    foreach (System.Data.DataColumn column in table.Columns)
                    {
                        column_data += column.ColumnName;
                        column_data += "---";
                    }

                    LogManager.Log(eLogLevel.Verbose, column_data);

                    foreach (DataRow row in table.Rows)
                    {
                        resultStr = string.Empty;

                        foreach (System.Data.DataColumn column in row.Table.Columns)
                        {
                            resultStr += row[column].ToString();
                            resultStr += "---";
                        }
                        LogManager.Log(eLogLevel.Verbose, resultStr);

                        OperationSucceeded = true;
                    }
                    resultStr = string.Format("Rows processed {0}", table.Rows.Count);

                    LogManager.Log(eLogLevel.Verbose, resultStr);

                    iCount++;
                }
            }
            catch (Exception ex)
            {
                SmSqlHelper.LogExceptionMessage(ex);
            }
            return OperationSucceeded;
        }

        public int GetMajorVersion()
        {
            return Server.VersionMajor;
        }

        public string GetVersion()
        {
            return Server.Version.ToString();
        }

        /// <summary>
        /// From SnapInfo smsql host needs to be empher for standalone server but as some of the options require host name to operate and that is handle in AgToAgDestSnap.cs
        /// so for all places keeping it generic
        /// </summary>
        /// <returns>String Host name of the SQL server</returns>
        public string GetSmSqlHost()
        {
            // For a standalone server this is the name taken from Server.Name. For a cluster it is
            // whatever IsClusterNode writes, which stays empty if it writes nothing.
            string strSmSqlHost;
            
            if (Server.IsClustered == false)
            {
                strSmSqlHost = SmSqlHelper.ExtractName(Server.Name, false);
            }

            else
            {
                strSmSqlHost = string.Empty;

                SMOHelper.IsClusterNode(out strSmSqlHost);
            }
            return strSmSqlHost;
        }

        #endregion
    }
}
