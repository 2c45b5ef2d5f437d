namespace SnapManager.Rbac
{
    using SMCoreContracts;
    using SnapMgrContracts;
    using System;
    using System.DirectoryServices.AccountManagement;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Authenticates users against Active Directory or the local machine store and issues encrypted
    /// tokens laid out as "Name$Domain$Role$:" followed by eight date bytes.
    /// </summary>
    public class SmSecurity
    {
        private enum LogonProvider : uint
        {
            /// <summary>
            /// LOGON32_PROVIDER_DEFAULT: This provider uses logon services that are 
            /// provided by the Microsoft Windows NT® operating system.
            /// </summary>
            Default = 0x00000000,

            /// <summary>
            /// LOGON32_PROVIDER_WINNT35: The function validates the user against the 
            /// SAM database of a Microsoft Windows NT 3.5 domain controller. 
            /// Use this provider only if your domain controller is running Microsoft
            /// Windows NT version 3.5. This provider is provided for backward
            /// compatibility only.
            /// </summary>
            WinNT35 = 0x00000001,

            /// <summary>
            /// LOGON32_PROVIDER_WINNT40: The function validates the user against the
            /// SAM database of a Windows NT version 4.0 domain controller or a
            /// member server running Windows NT version 4.0.
            /// </summary>
            WinNT40 = 0x00000002,

            /// <summary>
            /// LOGON32_PROVIDER_WINNT50: The function validates the user against the
            /// accounts database of a Microsoft Windows® 2000 domain controller or
            /// a member server running Windows 2000.
            /// </summary>
            WinNT50 = 0x00000003,
        }

        private enum LogonSessionType : uint
        {
            /// <summary>
            /// INTERACTIVE (2): This logon type is intended for users who will be
            /// interactively using the computer, such as a user being logged on
            /// by a terminal server, remote shell, or similar process.
            /// This logon type has the additional expense of caching logon information
            /// for disconnected operations and therefore is inappropriate for some 
            /// business applications, such as Microsoft SQL Server.
            /// </summary>
            Interactive = 0x00000002,

            /// <summary>
            /// NETWORK (3): This logon type is intended for high performance 
            /// servers to authenticate plaintext passwords.
            /// The LogonUser function does not cache credentials for this logon type.
            /// </summary>
            Network = 0x00000003,

            /// <summary>
            /// BATCH (4): This logon type is intended for batch servers, where processes
            /// may be executing on behalf of a user without their direct intervention.
            /// This type is also for higher performance servers that process many 
            /// plaintext authentication attempts at a time, such as mail or Web servers.
            /// The LogonUser function does not cache credentials for this logon type.
            /// </summary>
            Batch = 0x00000004,

            /// <summary>
            /// SERVICE (5): Indicates a service-type logon. The account provided 
            /// must have the service privilege enabled.
            /// </summary>
            Service = 0x00000005,

            /// <summary>
            /// NetworkCleartext (8): This logon type preserves the name and password
            /// in the authentication packet, allowing the server to make connections
            /// to other network servers while impersonating the client. A server can
            /// accept plaintext credentials from a client, call LogonUser, verify that
            /// the user can access the system across the network, and still 
            /// communicate with other servers.
            /// </summary>
            NetworkCleartext = 0x00000008,

            /// <summary>
            /// NewCredentials (9): This logon type allows the caller to clone 
            /// its current token and specify new credentials for outbound connections.
            /// The new logon session has the same local identifier but uses different
            /// credentials for other network connections.
            /// This logon type is supported only by the LOGON32_PROVIDER_WINNT50 provider.
            /// </summary>
            NewCredentials = 0x00000009,
        }

        //-------------------------------------------------------------------------
        // Advapi32.dll 
        // http://www.pinvoke.net/default.aspx/advapi32.logonuser

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(
            string principal,
            string authority,
            string password,
            LogonSessionType logonType,
            LogonProvider logonProvider,
            out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern Boolean CloseHandle(IntPtr handle);

        /// <summary>
        /// Validates the credentials in request. Any failure, including an exception, returns an
        /// SMResult with error code -1 and the CREDENTIAL_INVALID message.
        /// </summary>
        public SMResult AuthenticateAD(SmLoginRequest request)
        {
            bool authenticated;
            bool loggedOn = true;
            string Message = string.Empty;
            string plainTextPassPhrase = string.Empty;
            var token = IntPtr.Zero;
            SMResult result = new SMResult();
            try
            {
                string domain = string.Empty;
                string user = string.Empty;
                if (!string.IsNullOrEmpty(request.UserOperationContext.User.Passphrase))
                {
                    // The stored passphrase is decrypted with the lowercased login name as key. A
                    // passphrase that decrypts to nothing is taken as plain text below.
                    plainTextPassPhrase = SmEncryption.Decrypt(request.UserOperationContext.User.Name.ToLower(), request.UserOperationContext.User.Passphrase);
                }

                // if it is not encrypted then use the same.
                if (string.IsNullOrEmpty(plainTextPassPhrase))
                {
                    plainTextPassPhrase = request.UserOperationContext.User.Passphrase;
                }
                int index = request.UserOperationContext.User.Name.IndexOf("\\");
                if (index > 0)
                {
                    domain = request.UserOperationContext.User.Name.Substring(0, index);
                    user = request.UserOperationContext.User.Name.Substring(index + 1);
                    LogUtility.WriteLog("Logged in user is " + user);
                    LogUtility.WriteLog("Logged in domain is " + domain);
                    try
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Domain, domain))
                        {
                            LogUtility.WriteLog("validate credentails with  UPN");

                            string domainName = user + "@" + directoryEntry.ConnectedServer.Substring(directoryEntry.ConnectedServer.IndexOf(".") + 1);
                            authenticated = directoryEntry.ValidateCredentials(domainName, plainTextPassPhrase);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtility.WriteLog(ex.Message);
                        authenticated = false;
                    }
                    // The bare account name is tried only when the UPN attempt fails or throws.
                    // This second attempt has no inner catch, so its exceptions reach the outer
                    // catch and end as CREDENTIAL_INVALID.
                    if (!authenticated)
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Domain, domain))
                        {
                            LogUtility.WriteLog("validate credentails with  user");

                            authenticated = directoryEntry.ValidateCredentials(user, plainTextPassPhrase);
                        }
                    }
                }
                else
                {
                    try
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Machine))
                        {
                            authenticated = directoryEntry.ValidateCredentials(request.UserOperationContext.User.Name, plainTextPassPhrase);
                            user = request.UserOperationContext.User.Name;
                            domain = Environment.MachineName;
                            string udName = string.Format(@"{0}\{1}", domain, user);
                            request.UserOperationContext.User.Passphrase = SmEncryption.Encrypt(udName.ToLower(), plainTextPassPhrase);
                        }
                    }
                    catch (System.DirectoryServices.AccountManagement.PrincipalServerDownException)
                    {
                        // Only a server-down error is mapped to a failed login here. Other
                        // exceptions from the machine store go to the outer catch.
                        authenticated = false;
                    }
                }
                if (!loggedOn)
                {
                    result._message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID");
                    result._errorCode = -1;
                    LogUtility.WriteLog("logon user failed");
                    return result;
                }
                if (!authenticated)
                {
                    result._message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID");
                    result._errorCode = -1;
                    LogUtility.WriteLog("Login failed.!. Invalid credentials");
                    return result;
                }
            }
            catch (Exception excpt)
            {
                result._message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID");
                result._errorCode = -1;
                token = IntPtr.Zero;
                Message = excpt.Message;
                LogUtility.WriteLog(excpt.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise the localized CREDENTIAL_INVALID message
        /// or the exception text. authToken is always IntPtr.Zero here. On success, Name and Domain
        /// in the request are replaced by the parsed account and domain.
        /// </summary>
        public string LoginAuthenticate(SmLoginRequest request, out IntPtr authToken)
        {
            bool authenticated;
            bool loggedOn = true;
            string result = string.Empty;
            string plainTextPassPhrase = string.Empty;

            try
            {
                string domain = string.Empty;
                string user = string.Empty;
                authToken = IntPtr.Zero;
                if (!string.IsNullOrEmpty(request.UserOperationContext.User.Passphrase))
                {
                    plainTextPassPhrase = SmEncryption.Decrypt(request.UserOperationContext.User.Name.ToLower(), request.UserOperationContext.User.Passphrase);
                }
                Boolean DomainUPN = false;

                
                // if it is not encrypted then use the same.
                if (string.IsNullOrEmpty(plainTextPassPhrase))
                {
                    // DomainUPN marks a passphrase that arrived unencrypted, so it gets encrypted
                    // after a successful login.
                    DomainUPN = true;
                    plainTextPassPhrase = request.UserOperationContext.User.Passphrase;
                }
                int index = request.UserOperationContext.User.Name.IndexOf("\\");
                if (index > 0)
                {
                    domain = request.UserOperationContext.User.Name.Substring(0, index);
                    user = request.UserOperationContext.User.Name.Substring(index + 1);
                    LogUtility.WriteLog("Logged in user is " + user);
                    LogUtility.WriteLog("Logged in domain is " + domain);
                    try
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Domain, domain))
                        {

                            string domainName = user + "@" + directoryEntry.ConnectedServer.Substring(directoryEntry.ConnectedServer.IndexOf(".") + 1);
                            authenticated = directoryEntry.ValidateCredentials(domainName, plainTextPassPhrase);
                        }

                    }
                    catch (Exception e)
                    {
                        LogUtility.WriteLog(e.Message);
                        authenticated = false;
                    }
                    if (!authenticated)
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Domain, domain))
                        {
                            authenticated = directoryEntry.ValidateCredentials(user, plainTextPassPhrase);
                        }
                    }


                }
                else
                {
                    try
                    {
                        using (var directoryEntry = new PrincipalContext(ContextType.Machine))
                        {
                            authenticated = directoryEntry.ValidateCredentials(request.UserOperationContext.User.Name, plainTextPassPhrase);
                            user = request.UserOperationContext.User.Name;
                            domain = Environment.MachineName;
                            string udName = string.Format(@"{0}\{1}", domain, user);
                            request.UserOperationContext.User.Passphrase = SmEncryption.Encrypt(udName.ToLower(), plainTextPassPhrase);
                        }
                    }
                    catch (System.DirectoryServices.AccountManagement.PrincipalServerDownException)
                    {
                        authenticated = false;
                    }
                }
                if (!loggedOn)
                {
                    result = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID");
                    LogUtility.WriteLog("logon user failed");
                    return result;
                }

                if (!authenticated)
                {
                    result = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("CREDENTIAL_INVALID");
                    LogUtility.WriteLog("Login failed.!. Invalid credentials");
                    return result;
                }
                

                // reset the login name and domain to the user who logged in.
                request.UserOperationContext.User.Name = user;
                // From here on Name holds only the account part, so the backslash split above
                // finds no domain if this request is authenticated again.
                request.UserOperationContext.User.Domain = domain;
                if (DomainUPN)
                {
                    string udName = string.Format(@"{0}\{1}", domain, user);
                    plainTextPassPhrase = SmEncryption.Encrypt(udName.ToLower(), plainTextPassPhrase);
                    request.UserOperationContext.User.Passphrase = plainTextPassPhrase;
                }

            }
            catch (Exception excpt)
            {
                authToken = IntPtr.Zero;
                result = excpt.Message;
                LogUtility.WriteLog(excpt.Message);
            }
            return result;
        }

        /// <summary>
        /// This routine will generate the security token from the given
        /// user information.
        /// Takes the user information, concatinate into string and encrypt.
        /// returns the encypted string in base64 format.
        /// </summary>
        /// <param name="user"></param>
        /// <returns>encrypted token string</returns>
        public static string GenerateToken(SmUserOperationContext userContext,out string tokenHash)
        {
            DateTime datetime=new DateTime();

            byte[] UserBytes = null;
            byte[] dateBytes = null;
            byte[] Domain = null;
            var textEncoder = new UTF8Encoding();
            byte[] UserNameBytes = textEncoder.GetBytes(string.Format("{0}$", userContext.User.Name));

            Domain = textEncoder.GetBytes(string.Format("{0}$", userContext.User.Domain));

            UserBytes = textEncoder.GetBytes(string.Format("{0}$:", userContext.User.RoleName));
            if (userContext.User.TokenNeverExpires)
            {
                // A stamp 50 years ahead keeps the 24-hour check in IsTokenExpired passing for
                // that long.
                datetime = DateTime.UtcNow.AddYears(50);
            }
            else
            {
                datetime = DateTime.UtcNow;
            }
            // ToBinary keeps the Utc kind, so FromBinary on the reading side gives a UTC value
            // that compares directly with DateTime.UtcNow.
            dateBytes = BitConverter.GetBytes(datetime.ToBinary());
            // Before encryption the payload is "Name$Domain$Role$:" followed by the eight ToBinary
            // bytes in machine byte order. For name "bob", domain "CORP" and role "Admin" that is
            // 16 text bytes plus 8 date bytes, 24 bytes in all, which Base64 turns into 32
            // characters.
            var tokenString = Convert.ToBase64String(UserNameBytes.Concat(Domain).Concat(UserBytes).Concat(dateBytes).ToArray());
            
            
            // The hash input is the Base64 of "Name$Domain$" only, so role and timestamp never
            // affect tokenHash. Every token for the same user and domain yields the same hash.
            // Both VerifyToken overloads rebuild exactly this input, so they must change together
            // with it.
            var anotherTokenString = Convert.ToBase64String(UserNameBytes.Concat(Domain).ToArray());
           
            var tokenBytes = textEncoder.GetBytes(anotherTokenString);
            SHA1CryptoServiceProvider sha1Obj = new SHA1CryptoServiceProvider();

            var hashResult = sha1Obj.ComputeHash(tokenBytes);
            tokenHash = Convert.ToBase64String(hashResult);
            var resultString = SmEncryption.EncryptString(tokenString);
            return resultString;
        }

        /// <summary>
        /// Builds the same token as the other overload without computing the hash.
        /// </summary>
        public static string GenerateToken(SmUserOperationContext userContext)
        {
            DateTime datetime = new DateTime();

            byte[] UserBytes = null;
            byte[] dateBytes = null;
            byte[] Domain = null;
            var textEncoder = new UTF8Encoding();
            byte[] UserNameBytes = textEncoder.GetBytes(string.Format("{0}$", userContext.User.Name));

            Domain = textEncoder.GetBytes(string.Format("{0}$", userContext.User.Domain));

            UserBytes = textEncoder.GetBytes(string.Format("{0}$:", userContext.User.RoleName));
            if (userContext.User.TokenNeverExpires)
            {
                datetime = DateTime.UtcNow.AddYears(50);
            }
            else
            {
                datetime = DateTime.UtcNow;
            }
            dateBytes = BitConverter.GetBytes(datetime.ToBinary());
            var tokenString = Convert.ToBase64String(UserNameBytes.Concat(Domain).Concat(UserBytes).Concat(dateBytes).ToArray());
            var resultString = SmEncryption.EncryptString(tokenString);
            return resultString;
        }

        /// <summary>
        ///  This routine will retrieve the user information from the given token
        ///  by descrypting and splitting into proper user name, role and expiry time.
        /// </summary>
        /// <param name="token"></param>
        /// <returns>User object which consists user info </returns>
        public static SmUserOperationContext RetrieveUserFromToken(string token)
        {
            SmUserOperationContext context = new SmUserOperationContext();
            DateTime datetime=new DateTime();

            byte[] data = GetTokenData(token);

            SMResult result;
            // A null here means DecryptString returned null. A string that decrypts but is not
            // valid Base64 throws FormatException in GetTokenData instead.
            if (data == null)
            {
                result = new SMResult();
                result._message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("TOKEN_INVALID");
                result._errorCode = -1;
                context.Result = result;
                return context;
            }
            // check to see if the token has expired
            bool valid = IsTokenExpired(data,ref datetime);
            // IsTokenExpired returns true for a usable token, so false here means the stamp is
            // older than 24 hours.
            if (!valid)
            {
                result = new SMResult();
                result._message = SnapMgrCoreResource.SnapMgrResourceAccessor.GetString("TOKEN_EXPIRED");
                result._errorCode = -1;
                context.Result = result;
                return context;
            }
            string signatureString = GetTokenSignatureString(data);

            // retrieve the user name with role from the token.
            context.User = FilUserContext(signatureString);
            // TokenTime is set even when the signature could not be split and the user fields are
            // empty.
            context.User.TokenTime = datetime;
            // return the actual token information.
            return context;
        }

        /// <summary>
        /// This will parse the user name and role from the signature string.
        /// </summary>
        /// <param name="signatureString"></param>
        /// <returns></returns>
        private static SmUser FilUserContext(string signatureString)
        {
            SmUser user = new SmUser();
            var splitArray = signatureString.Split('$');
            // Splitting on '$' gives the name, domain and role, plus a fourth part that starts
            // with ':' and the date bytes. Date bytes that decode to '$' only add more parts. With
            // three parts or fewer, every field stays unset and the caller still gets a user
            // object.
            if (splitArray != null && splitArray.Count() > 3)
            {
                user.Name = splitArray[0];
                user.Domain = splitArray[1];
                user.RoleName = splitArray[2];
                user.FullName = string.Format("{0}\\{1}", user.Domain, user.Name);
            }
            return user;
        }

        /// <summary>
        /// This routine will check to see if the given client token is matching
        /// with the server which is passed ..
        /// </summary>
        /// <param name="token">client token </param>
        /// <param name="tokenHash">tokin hash to match with</param>
        /// <returns>true if token is matched </returns>
        public static bool VerifyToken(string token, string tokenHash)
        {
            // Unlike RetrieveUserFromToken, this overload does not test the decrypted payload for
            // null, so GetString throws ArgumentNullException on it. No expiry check is made
            // either; a match depends only on the name and domain.
            var textEncoder = new UTF8Encoding();

            // retrieve data from given token
            var data = GetTokenData(token);
            // get the signature string 
            string signatureString= textEncoder.GetString(data);
            // this is the user information.
            SmUser user = FilUserContext(signatureString);
            
            // The character index just past the first ':' is used as a byte offset into data. That
            // holds only when everything before it is single-byte UTF-8 and no ':' occurs in the
            // name, domain or role. With no ':' at all the offset is 0, and the first eight bytes
            // are read as the date.
            int splitindex = signatureString.IndexOf(':') + 1;
            DateTime datetime = DateTime.FromBinary(BitConverter.ToInt64(data, splitindex));
            byte[] UserNameBytes = textEncoder.GetBytes(user.Name + "$");

            var Domain = textEncoder.GetBytes(user.Domain + "$");
            var Time = BitConverter.GetBytes(datetime.ToBinary());


               var anotherTokenString=Convert.ToBase64String(UserNameBytes.Concat(Domain).ToArray());
           var tokenBytes=textEncoder.GetBytes(anotherTokenString);
            SHA1CryptoServiceProvider sha1Obj = new SHA1CryptoServiceProvider();

           var hashResult= sha1Obj.ComputeHash(tokenBytes);
            var keyString= Convert.ToBase64String(hashResult);
            // The Base64 strings are compared case-insensitively.
            if (keyString.ToLower() == tokenHash.ToLower())
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Only Name and Domain of context feed the hash, so the result matches the tokenHash from
        /// GenerateToken for the same pair.
        /// </summary>
        public static bool VerifyToken(SmUserOperationContext context, string tokenHash)
        {
            var textEncoder = new UTF8Encoding();
            byte[] UserNameBytes = textEncoder.GetBytes(context.User.Name + "$");

            var Domain = textEncoder.GetBytes(context.User.Domain + "$");
            var Role = textEncoder.GetBytes(context.User.RoleName + "$");
            var Time = BitConverter.GetBytes(context.User.TokenTime.ToBinary());

            var anotherTokenString = Convert.ToBase64String(UserNameBytes.Concat(Domain).ToArray());
            var tokenBytes = textEncoder.GetBytes(anotherTokenString);
            SHA1CryptoServiceProvider sha1Obj = new SHA1CryptoServiceProvider();

            var hashResult = sha1Obj.ComputeHash(tokenBytes);
            var keyString = Convert.ToBase64String(hashResult);
 
            if (keyString.ToLower() == tokenHash.ToLower())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This routine will check to see if the given token is expired.
        /// The given format to decrypt is "{userName}${:Time}".
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsTokenExpired(byte[] data, ref DateTime TokenTime)
        {
            // Returns true while the stamp is no older than 24 hours. A token stamped 10:00 UTC
            // passes until 10:00 UTC the next day. The offset rule is the same as in VerifyToken,
            // and ToInt64 throws when fewer than eight bytes follow the ':'.
            var textEncoder = new UTF8Encoding();
            // get the signature string 
            string signatureString = textEncoder.GetString(data);
            //get the index of the ':' where time is located.
            var splitindex = signatureString.IndexOf(':') + 1;
            // get the time from the signature string.
            DateTime time = DateTime.FromBinary(BitConverter.ToInt64(data, splitindex));
            TokenTime = time;
            //check to see if the token has expired.
            if (time < (DateTime.UtcNow.AddHours(-24)))
            {
                // it is expired. so return false.
                return false;
            }

            // not expired, so return true.
            return true;
        }
        public static bool IsTokenExpired(string token)
        {
            var textEncoder = new UTF8Encoding();
            // The null and offset rules of the other overloads apply here too.
            var data = GetTokenData(token);
            // get the signature string 
            string signatureString = textEncoder.GetString(data);
            //get the index of the ':' where time is located.
            var splitindex = signatureString.IndexOf(':') + 1;
            // get the time from the signature string.
            DateTime time = DateTime.FromBinary(BitConverter.ToInt64(data, splitindex));

            //check to see if the token has expired.
            if (time < (DateTime.UtcNow.AddHours(-24)))
            {
                // it is expired. so return false.
                return false;
            }

            // not expired, so return true.
            return true;
        }

        private static string GetTokenSignatureString(byte[] data)
        {
            var textEncoder = new UTF8Encoding();
            // get the signature string 
            string signatureString = textEncoder.GetString(data);
            return signatureString;
        }

        /// <summary>
        /// Returns null only when DecryptString returns null.
        /// </summary>
        private static byte[] GetTokenData(string token)
        {
            byte[] data = null;
            string strToken = SmEncryption.DecryptString(token);
            if (strToken != null)
            {
                data = Convert.FromBase64String(strToken);
            }
            return data;
        }
    }
}
