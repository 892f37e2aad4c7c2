namespace OSIsoft.PINotifications.Client {
    using System.Reflection;


    // 此類別是由 StronglyTypedResourceBuilder
    // 類別透過類似 ResGen 或 Visual Studio 的工具自動產生。
    // 若要加入或移除成員，請編輯 .ResX 檔，然後重新執行 ResGen
    // (以 /str 作為命令選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LocalizedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedResources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PINotifications.Client.LocalizedResources", typeof(LocalizedResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是使用這個
        ///   強類型資源類別的所有資源查閱。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查詢類似 Connection to database failed 的當地語系化字串。
        /// </summary>
        internal static string E_ConnectionErrorExceptionMessage {
            get {
                return ResourceManager.GetString("E_ConnectionErrorExceptionMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Unable to connect to PI Notifications 的當地語系化字串。
        /// </summary>
        internal static string E_CannotConnectNotificationTitle {
            get {
                return ResourceManager.GetString("E_CannotConnectNotificationTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 There is an issue connecting to PI Notifications. Verify that the PI Notifications service is installed in the PI AF server and is running. 的當地語系化字串。
        /// </summary>
        internal static string E_CannotConnectNotificationDescription {
            get {
                return ResourceManager.GetString("E_CannotConnectNotificationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 PI Notifications service Authentication Failed 的當地語系化字串。
        /// </summary>
        internal static string AuthenticationFailedTitle {
            get {
                return ResourceManager.GetString("AuthenticationFailedTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Credentials were unable to be validated for PI Notification service on host {0}. 的當地語系化字串。
        /// </summary>
        internal static string NotificationServiceAuthenticationFailedDescription {
            get {
                return ResourceManager.GetString("NotificationServiceAuthenticationFailedDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 Provide credentials to administer PI Notification service on host {0} 的當地語系化字串。
        /// </summary>
        internal static string NotificationServicePromptTitle {
            get {
                return ResourceManager.GetString("NotificationServicePromptTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   查詢類似 A user name with PI Notifications Service Admin or PI Notifications Contact Admin rights is required to proceed. 的當地語系化字串。
        /// </summary>
        internal static string NotificationServicePromptDescription {
            get {
                return ResourceManager.GetString("NotificationServicePromptDescription", resourceCulture);
            }
        }
    }
}
