/*
 * Loads provisioning templates, either from a file or from an XML string, and returns the first
 * entry in the template's Settings list that has the requested type. GetTemplateSettings finds the
 * file through GetTemplatePath before deserializing it, while DeSerializeTemplateSettings works on
 * the XML text directly and never touches the file system. Each method brackets its work with
 * begin and end log calls, and the end call sits in a finally block so it also runs when an
 * exception is thrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;

namespace SnapDrive.Pelnetia.Core
{
    public class ProvisioningHelper
    {

        #region Public

        /// <summary>
        /// Returns null, after logging an error, when the template is empty or has no entry of type
        /// T. It does not throw in those cases, but a null, empty or unresolvable template name
        /// throws from GetTemplatePath. For example, a Settings list holding an object of some
        /// other type followed by a VolumeProvisioningSettings yields the second entry when T is
        /// VolumeProvisioningSettings.
        /// </summary>
        public static T GetTemplateSettings<T>(string template)
            where T : class
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var templatePath = GetTemplatePath(template);

                var templateSettings = Serializer.DeSerialize<ProvisioningTemplate>(templatePath);

                if (templateSettings == null ||
                    templateSettings.Settings == null ||
                    templateSettings.Settings.Count <= 0)
                {
                    PelnetiaLogger.LogError("Provisioning template settings is null/empty");

                    return null;
                }

                // The as cast turns entries of other types into null, and the Where below drops
                // them. Only entries of type T, or of a type derived from T, remain, in their
                // original order.
                var allSettings = templateSettings.Settings.Select(settings => settings as T);

                var typedSettings = allSettings.Where(settings => settings != null);

                if (typedSettings == null ||
                    typedSettings.Count() <= 0 ||
                    typedSettings.ElementAt(0) == null)
                {
                    PelnetiaLogger.LogError("Provisioning template settings is null/empty");

                    return null;
                }

                return typedSettings.ElementAt(0);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Makes the same selection as GetTemplateSettings, but the template arrives as an XML
        /// string, so no path lookup happens and no missing-file exception can come from here.
        /// </summary>
        public static T DeSerializeTemplateSettings<T>(string templateXML)
            where T : class
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                var templateSettings = Serializer.DeSerializeStr<ProvisioningTemplate>(templateXML);

                if (templateSettings == null ||
                    templateSettings.Settings == null ||
                    templateSettings.Settings.Count <= 0)
                {
                    PelnetiaLogger.LogError("Provisioning template settings is null/empty");

                    return null;
                }

                var allSettings = templateSettings.Settings.Select(settings => settings as T);

                var typedSettings = allSettings.Where(settings => settings != null);

                if (typedSettings == null ||
                    typedSettings.Count() <= 0 ||
                    typedSettings.ElementAt(0) == null)
                {
                    PelnetiaLogger.LogError("Provisioning template settings is null/empty");

                    return null;
                }

                return typedSettings.ElementAt(0);
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        /// <summary>
        /// Tries two locations in turn: first the name as an existing path used as given, then a
        /// file of that name in a templates folder beside the executing assembly. It throws a
        /// PelnetiaException when the name is null or empty, or when neither file exists.
        /// </summary>
        public static string GetTemplatePath(string template)
        {
            try
            {
                PelnetiaLogger.LogBeginFunction();

                if (string.IsNullOrEmpty(template))
                {
                    var ex = new PelnetiaException
                        (string.Format(SDResources.PROVISIO_TEMPLATENA_384));

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }

                if (File.Exists(template))
                {
                    PelnetiaLogger.LogTrace(string.Format("Template: {0}", template));

                    return template;
                }

                // CodeBase is a file URI, so the directory taken from it keeps a scheme prefix;
                // the Replace below strips the file:\ prefix to give a plain file-system path.
                var appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);

                var templatePath = Path.Combine(appPath, "templates", template).Replace(
                    "file:\\", string.Empty);

                if (!File.Exists(templatePath))
                {
                    var ex = new PelnetiaException
                        (string.Format(SDResources.PROVISIO_ERRORTEMPL_385, templatePath));

                    PelnetiaLogger.LogError(ex);

                    throw ex;
                }

                PelnetiaLogger.LogTrace(string.Format("Template path: {0}", templatePath));

                return templatePath;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        #endregion
    }
}
