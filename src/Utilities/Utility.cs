using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Net.Mail;
using System.Web;
using System.Web.Hosting;

namespace ZENTEVEL.Utilities
{
    /// <summary>
    /// Settings, templates, mail and file helpers shared by the controllers.
    /// </summary>
    public static class Utility
    {
        /// <summary>Value of an appSettings key of Web.config, or an empty string.</summary>
        public static string GetWebConfigVar(string key)
        {
            return ConfigurationManager.AppSettings[key] ?? string.Empty;
        }

        /// <summary>The site's default language (the LanguageID setting).</summary>
        public static int DefaultLanguateID()
        {
            int languageID;
            return int.TryParse(GetWebConfigVar("LanguageID"), out languageID) ? languageID : 1;
        }

        /// <summary>Absolute path of a path relative to the site's root.</summary>
        public static string MapPath(string relativePath)
        {
            var root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(root, relativePath.TrimStart('~', '/').Replace('\\', '/'));
        }

        /// <summary>Text of a template file that the project ships.</summary>
        public static string GetTemplateText(string path)
        {
            var fullPath = MapPath(path);
            return File.Exists(fullPath) ? File.ReadAllText(fullPath) : string.Empty;
        }

        public static bool SendMail(string from, string to, string cc, string bcc, string subject, string body, bool isHtml)
        {
            return SendMail(from, to, cc, bcc, subject, body, isHtml, null);
        }

        /// <summary>Sends a mail through the SMTP settings of Web.config; empty attachment paths are skipped.</summary>
        public static bool SendMail(string from, string to, string cc, string bcc, string subject, string body, bool isHtml, string[] attachments)
        {
            try
            {
                using (var message = new MailMessage())
                {
                    message.From = new MailAddress(from);
                    AddAddresses(message.To, to);
                    AddAddresses(message.CC, cc);
                    AddAddresses(message.Bcc, bcc);
                    message.Subject = subject;
                    message.Body = body;
                    message.IsBodyHtml = isHtml;
                    foreach (var path in attachments ?? new string[0])
                    {
                        if (!string.IsNullOrEmpty(path))
                            message.Attachments.Add(new Attachment(path));
                    }
                    using (var client = new SmtpClient())
                    {
                        // Mono's SmtpClient does not read mailSettings: take the pickup folder from the section.
                        var smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                        if (smtp?.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                        {
                            client.DeliveryMethod = smtp.DeliveryMethod;
                            client.PickupDirectoryLocation = MapPath(smtp.SpecifiedPickupDirectory.PickupDirectoryLocation);
                            Directory.CreateDirectory(client.PickupDirectoryLocation);
                        }
                        client.Send(message);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in SendMail() method of Utility. ", ex);
                return false;
            }
        }

        /// <summary>URL of the picture shown for an item, category or sub-category without an image.</summary>
        public static string DefaultItemImage()
        {
            return VirtualPathUtility.ToAbsolute("~/Content/img/no-image.png");
        }

        /// <summary>URL of a category image stored under the CategoryImage folder; hasImage tells whether its file exists.</summary>
        public static string GetCategoryImage(string fileName, ref bool hasImage)
        {
            return GetUploadedImage("CategoryImage", fileName, ref hasImage);
        }

        /// <summary>URL of a sub-category image or logo stored under the SubCategoryImage folder; hasImage tells whether its file exists.</summary>
        public static string GetSubCategoryImage(string fileName, ref bool hasImage)
        {
            return GetUploadedImage("SubCategoryImage", fileName, ref hasImage);
        }

        private static string GetUploadedImage(string folderKey, string fileName, ref bool hasImage)
        {
            var folder = GetWebConfigVar(folderKey);
            hasImage = File.Exists(MapPath(folder + fileName));
            return hasImage ? VirtualPathUtility.ToAbsolute("~/" + folder) + Uri.EscapeDataString(fileName) : DefaultItemImage();
        }

        private static void AddAddresses(MailAddressCollection collection, string addresses)
        {
            if (string.IsNullOrWhiteSpace(addresses))
                return;
            foreach (var address in addresses.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                collection.Add(address.Trim());
        }
    }
}
