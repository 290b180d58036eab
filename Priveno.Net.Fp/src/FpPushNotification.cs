namespace Priveno.Net.Fp
{
    /// <summary>
    /// Class FpPushNotification
    /// </summary>
	public static class FpPushNotification
    {
        /// <summary>
        /// enum NotificationTypes
        /// </summary>
        public enum NotificationTypes
        {
            /// <summary>Enum NewTask for NotificationTypes</summary>
            NewTask = 1,
            /// <summary>Enum RescindTask for NotificationTypes</summary>
            RescindTask = 2
        }
        /// <summary>
        /// enum TemplateKeyType
        /// </summary>
        public enum TemplateKeyType
        {
            /// <summary>Enum SysKey for TemplateKeyType</summary>
            SysKey = 0, 
            /// <summary>Enum Username for TemplateKeyType</summary>
            Username = 1,
            /// <summary>Enum NotificationType for TemplateKeyType</summary>
            NotificationType = 2
        }

        /// <summary>
        /// return the name of the template based on the input token
        /// </summary>
        /// <param name="key">Fp Push notification template key</param>
        /// <returns>string</returns>
        public static string GetTemplatePayloadKey(TemplateKeyType key)
        {

            // The payload key is the member name, e.g. Username gives "Username", so renaming a
            // member changes the key.
            return key.ToString();
        }


        /// <summary>
        /// Get name of the template based on the notification type
        /// </summary>
        /// <param name="type">Notification Type</param> 
        /// <returns>string</returns>
		public static string GetTemplateNameByType(NotificationTypes type)
        {
            // The template name is the member name, e.g. NewTask gives "NewTask" and RescindTask
            // gives "RescindTask". Renaming a member changes the name returned.
            return type.ToString();
        }
    }
}
