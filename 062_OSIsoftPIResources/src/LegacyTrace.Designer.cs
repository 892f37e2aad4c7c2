using System.Reflection;

namespace OSIsoft.PI.Resources
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class LegacyTrace {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LegacyTrace() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PI.Resources.LegacyTrace", typeof(LegacyTrace).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        internal static string Assert {
            get {
                return ResourceManager.GetString("Assert", resourceCulture);
            }
        }
        
        internal static string BufferRegistrationRequest {
            get {
                return ResourceManager.GetString("BufferRegistrationRequest", resourceCulture);
            }
        }
        
        internal static string BufferRegistrationResponse {
            get {
                return ResourceManager.GetString("BufferRegistrationResponse", resourceCulture);
            }
        }
        
        internal static string BufferUnregistrationRequest {
            get {
                return ResourceManager.GetString("BufferUnregistrationRequest", resourceCulture);
            }
        }
        
        internal static string BufferUnregistrationResponse {
            get {
                return ResourceManager.GetString("BufferUnregistrationResponse", resourceCulture);
            }
        }
        
        internal static string Bulk_Cancel {
            get {
                return ResourceManager.GetString("Bulk_Cancel", resourceCulture);
            }
        }
        
        internal static string Bulk_ChunkStatus {
            get {
                return ResourceManager.GetString("Bulk_ChunkStatus", resourceCulture);
            }
        }
        
        internal static string Bulk_GetNextChunk {
            get {
                return ResourceManager.GetString("Bulk_GetNextChunk", resourceCulture);
            }
        }
        
        internal static string BulkRequest_CompressedEvents {
            get {
                return ResourceManager.GetString("BulkRequest_CompressedEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_CompressedFilteredEvents {
            get {
                return ResourceManager.GetString("BulkRequest_CompressedFilteredEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_FilteredSummaries {
            get {
                return ResourceManager.GetString("BulkRequest_FilteredSummaries", resourceCulture);
            }
        }
        
        internal static string BulkRequest_InterpolatedEvents {
            get {
                return ResourceManager.GetString("BulkRequest_InterpolatedEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_InterpolatedFilteredEvents {
            get {
                return ResourceManager.GetString("BulkRequest_InterpolatedFilteredEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_MultipleEvents {
            get {
                return ResourceManager.GetString("BulkRequest_MultipleEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_PlotEvents {
            get {
                return ResourceManager.GetString("BulkRequest_PlotEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_SingleEvent {
            get {
                return ResourceManager.GetString("BulkRequest_SingleEvent", resourceCulture);
            }
        }
        
        internal static string BulkRequest_Summaries {
            get {
                return ResourceManager.GetString("BulkRequest_Summaries", resourceCulture);
            }
        }
        
        internal static string BulkRequest_TimedEvents {
            get {
                return ResourceManager.GetString("BulkRequest_TimedEvents", resourceCulture);
            }
        }
        
        internal static string BulkRequest_TimedFilteredEvents {
            get {
                return ResourceManager.GetString("BulkRequest_TimedFilteredEvents", resourceCulture);
            }
        }
        
        internal static string ConnectionDetails {
            get {
                return ResourceManager.GetString("ConnectionDetails", resourceCulture);
            }
        }
        
        internal static string ConnectionRequest {
            get {
                return ResourceManager.GetString("ConnectionRequest", resourceCulture);
            }
        }
        
        internal static string ConnectionResponse {
            get {
                return ResourceManager.GetString("ConnectionResponse", resourceCulture);
            }
        }
        
        internal static string CreateBufferManager {
            get {
                return ResourceManager.GetString("CreateBufferManager", resourceCulture);
            }
        }
        
        internal static string CreateSessionManager {
            get {
                return ResourceManager.GetString("CreateSessionManager", resourceCulture);
            }
        }
        
        internal static string DirectoryProviderException {
            get {
                return ResourceManager.GetString("DirectoryProviderException", resourceCulture);
            }
        }
        
        internal static string DisconnectionRequest {
            get {
                return ResourceManager.GetString("DisconnectionRequest", resourceCulture);
            }
        }
        
        internal static string DisconnectionResponse {
            get {
                return ResourceManager.GetString("DisconnectionResponse", resourceCulture);
            }
        }

        internal static string Generic {
            get {
                return ResourceManager.GetString("Generic", resourceCulture);
            }
        }

        internal static string MetadataCRUDRequest {
            get {
                return ResourceManager.GetString("MetadataCRUDRequest", resourceCulture);
            }
        }

        internal static string MetadataCRUDResponse {
            get {
                return ResourceManager.GetString("MetadataCRUDResponse", resourceCulture);
            }
        }

        internal static string PINetException {
            get {
                return ResourceManager.GetString("PINetException", resourceCulture);
            }
        }
        
        internal static string PINetWarning {
            get {
                return ResourceManager.GetString("PINetWarning", resourceCulture);
            }
        }
        
        internal static string PISDKRegExecutionRequest {
            get {
                return ResourceManager.GetString("PISDKRegExecutionRequest", resourceCulture);
            }
        }
        
        internal static string PISDKRegExecutionResponse {
            get {
                return ResourceManager.GetString("PISDKRegExecutionResponse", resourceCulture);
            }
        }
        
        internal static string PointCRUDRequest {
            get {
                return ResourceManager.GetString("PointCRUDRequest", resourceCulture);
            }
        }
        
        internal static string PointCRUDResponse {
            get {
                return ResourceManager.GetString("PointCRUDResponse", resourceCulture);
            }
        }
        
        internal static string PrincipalFormat {
            get {
                return ResourceManager.GetString("PrincipalFormat", resourceCulture);
            }
        }
        
        internal static string ReadEventsRequest {
            get {
                return ResourceManager.GetString("ReadEventsRequest", resourceCulture);
            }
        }
        
        internal static string ReadEventsResponse {
            get {
                return ResourceManager.GetString("ReadEventsResponse", resourceCulture);
            }
        }
        
        internal static string UpdateRegistrationRequest {
            get {
                return ResourceManager.GetString("UpdateRegistrationRequest", resourceCulture);
            }
        }
        
        internal static string UpdateRegistrationResponse {
            get {
                return ResourceManager.GetString("UpdateRegistrationResponse", resourceCulture);
            }
        }
        
        internal static string UpdateRequest {
            get {
                return ResourceManager.GetString("UpdateRequest", resourceCulture);
            }
        }
        
        internal static string UpdateResponse {
            get {
                return ResourceManager.GetString("UpdateResponse", resourceCulture);
            }
        }
        
        internal static string UpdateUnregistrationRequest {
            get {
                return ResourceManager.GetString("UpdateUnregistrationRequest", resourceCulture);
            }
        }
        
        internal static string UpdateUnregistrationResponse {
            get {
                return ResourceManager.GetString("UpdateUnregistrationResponse", resourceCulture);
            }
        }
        
        internal static string WriteEventsRequest {
            get {
                return ResourceManager.GetString("WriteEventsRequest", resourceCulture);
            }
        }
        
        internal static string WriteEventsResponse {
            get {
                return ResourceManager.GetString("WriteEventsResponse", resourceCulture);
            }
        }
    }
}
