/*
 * Tests the storage connection store obtained from ConfigurationFactory: saving and loading a
 * setting, per-item failure under ReturnErrors, change notifications, and a credential passed from
 * client to server. The tests write to the real settings file, so each uses a fresh random name
 * and deletes it in finally. Every provider handle is disposed through using. Passwords travel as
 * SecureString and become plain text only inside the helpers here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.Linq;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Configuration;
using Xunit;

namespace SnapManager.Tests.P018
{
    public class StorageConnectionSettingTests
    {
        /// <summary>
        /// Copies a plain string into a SecureString one character at a time; an empty string gives
        /// an empty SecureString.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var s = new SecureString();
            foreach (var c in text) s.AppendChar(c);
            return s;
        }

        /// <summary>
        /// Reads a SecureString back through an unmanaged BSTR, which ZeroFreeBSTR wipes and frees
        /// even if the conversion throws.
        /// </summary>
        private static string Plain(SecureString s)
        {
            var bstr = Marshal.SecureStringToBSTR(s);
            try { return Marshal.PtrToStringBSTR(bstr); } finally { Marshal.ZeroFreeBSTR(bstr); }
        }

        /// <summary>
        /// Every setting uses HTTPS and the same 60000 timeout; only name, user, password and port
        /// vary.
        /// </summary>
        private static SettingStorageConnection Setting(string name, string user, string password, ushort port)
        {
            return new SettingStorageConnection(name, user, Secure(password), port, ConnectProtocol.Https, 60000);
        }

        /// <summary>
        /// The prefix plus the first 8 hex digits of a new GUID, so runs do not collide on names in
        /// the shared file.
        /// </summary>
        private static string UniqueName()
        {
            return "p018-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Uses ReturnErrors, the mode that below marks a failing item instead of throwing, so
        /// cleanup of a name never saved does not raise.
        /// </summary>
        private static void Delete(params string[] names)
        {
            using (var handle = ConfigurationFactory.GetStorageConnectionProvider())
            {
                handle.Instance.DeleteSettings(names.ToList(), ConfigOption.ReturnErrors);
            }
        }

        [Fact]
        public void SavedSettingIsReadBackWithItsPasswordEncryptedInTheFile()
        {
            var name = UniqueName();
            try
            {
                using (var handle = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    var setting = Setting(name, "vsadmin", "Secret#1", 443);
                    handle.Instance.SaveSettings(new List<SettingStorageConnection> { setting }, ConfigOption.ReturnErrors);
                    // SaveSettings reports each outcome on the setting object passed in, through
                    // IsFailed.
                    Assert.False(setting.IsFailed);

                    // Single fails if the name matched no setting or more than one.
                    var stored = handle.Instance.LoadSettings(new List<string> { name }, ConfigOption.ReturnErrors).Single();
                    Assert.False(stored.IsFailed);
                    Assert.Equal("vsadmin", stored.UserName);
                    Assert.Equal("Secret#1", Plain(stored.Password));
                    Assert.Equal((ushort)443, stored.Port);
                    Assert.Equal(ConnectProtocol.Https, stored.Protocol);
                    Assert.Contains(handle.Instance.LoadAllSettings(), s => s.StorageSystemName == name);

                    // The loaded setting knows its file; the element whose StorageSystemName
                    // attribute matches holds the stored Password.
                    var file = stored.SettingPath.SettingsPath;
                    var section = XDocument.Load(file).Descendants()
                        .Single(e => (string)e.Attribute("StorageSystemName") == name);
                    var kept = (string)section.Attribute("Password");
                    // The plain password appears nowhere in the file, yet the stored value
                    // decrypts back to it with the SdwPelnetia scheme and the user name.
                    Assert.DoesNotContain("Secret#1", File.ReadAllText(file));
                    Assert.Equal("Secret#1", Plain(ConfigEncryption.DecryptPassword(
                        ConfigEncryption.EncryptionType.SdwPelnetia, "vsadmin", kept)));
                }
            }
            finally
            {
                Delete(name);
            }
        }

        [Fact]
        public void InvalidSettingFailsAloneWithReturnErrors()
        {
            var good = UniqueName();
            var bad = UniqueName();
            try
            {
                using (var handle = ConfigurationFactory.GetStorageConnectionProvider())
                {
                    var valid = Setting(good, "admin", "pw", 443);
                    // Port 0 makes this setting invalid; under ReturnErrors it alone fails while
                    // the valid one in the same call is saved.
                    var noPort = Setting(bad, "admin", "pw", 0);
                    handle.Instance.SaveSettings(new List<SettingStorageConnection> { valid, noPort }, ConfigOption.ReturnErrors);

                    Assert.False(valid.IsFailed);
                    Assert.True(noPort.IsFailed);
                    // Results come back in request order: the good name first, then the bad one,
                    // which was never saved and is marked failed.
                    var loaded = handle.Instance.LoadSettings(new List<string> { good, bad }, ConfigOption.ReturnErrors);
                    Assert.False(loaded[0].IsFailed);
                    Assert.True(loaded[1].IsFailed);

                    // Without ReturnErrors the same invalid setting throws ConfigurationException
                    // instead of being marked.
                    Assert.Throws<ConfigurationException>(() => handle.Instance.SaveSettings(new List<SettingStorageConnection> { Setting(bad, "admin", "pw", 0) }));
                }
            }
            finally
            {
                Delete(good, bad);
            }
        }

        [Fact]
        public void SubscribersHearAddModifyAndRemove()
        {
            var name = UniqueName();
            var heard = new List<ConfigSettingChange>();
            // Filters by name because other settings in the shared store may raise events too.
            ConfigStorageConnectionChangeEvent listener = (setting, change) =>
            {
                if (setting.StorageSystemName == name) heard.Add(change);
            };
            using (var handle = ConfigurationFactory.GetStorageConnectionProvider())
            {
                Assert.True(handle.Instance.SubscribeToChangeNotification(listener));
                try
                {
                    // Four calls yield three events: the repeated identical save raises nothing,
                    // the changed password raises Modify and the delete raises Remove.
                    handle.Instance.SaveSettings(new List<SettingStorageConnection> { Setting(name, "admin", "one", 443) });
                    handle.Instance.SaveSettings(new List<SettingStorageConnection> { Setting(name, "admin", "one", 443) });
                    handle.Instance.SaveSettings(new List<SettingStorageConnection> { Setting(name, "admin", "two", 443) });
                    handle.Instance.DeleteSettings(new List<string> { name });
                }
                finally
                {
                    // Unsubscribing in finally keeps the listener off the store even if a save
                    // throws.
                    handle.Instance.UnsubscribeToChangeNotification(listener);
                }
            }
            // Checked after the handle is disposed, so the events must have been delivered by
            // then.
            Assert.Equal(new[] { ConfigSettingChange.Add, ConfigSettingChange.Modify, ConfigSettingChange.Remove }, heard.ToArray());
        }

        [Fact]
        public void CredentialMarshalledByTheClientIsRebuiltByTheServer()
        {
            var sent = new SDConfigurationStorageConnectionSetting();
            // The client side encrypts the credential with EncryptPassword and encryption type 2;
            // the space and the @ check that such characters survive.
            sent.MarshalClientServerCredential(
                new System.Management.Automation.PSCredential("admin", Secure("p@ss word")), 2, ConfigEncryption.EncryptPassword);
            Assert.NotEqual("p@ss word", sent.Password);

            // Only the three fields that cross to the server are copied to a fresh object.
            var received = new SDConfigurationStorageConnectionSetting
            {
                UserName = sent.UserName,
                Password = sent.Password,
                EncryptionType = sent.EncryptionType
            };
            // The server side decrypts with the matching DecryptPassword and rebuilds the
            // PSCredential from user name and password.
            received.UnmarshalClientServerCredential(ConfigEncryption.DecryptPassword);
            Assert.Equal("admin", received.Credential.UserName);
            Assert.Equal("p@ss word", Plain(received.Credential.Password));
        }
    }
}
