namespace OSIsoft.PINotifications.Formatting.Content.Metadata
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ContentResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ContentResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.PINotifications.Formatting.Content.Metadata.ContentResources", typeof(ContentResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string N_Database_Description_Description {
            get {
                return ResourceManager.GetString("N_Database_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_Database_Description_Name {
            get {
                return ResourceManager.GetString("N_Database_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_Database_Id_Description {
            get {
                return ResourceManager.GetString("N_Database_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_Database_Id_Name {
            get {
                return ResourceManager.GetString("N_Database_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_Database_Name {
            get {
                return ResourceManager.GetString("N_Database_Name", resourceCulture);
            }
        }
        
        internal static string N_Database_Name_Description {
            get {
                return ResourceManager.GetString("N_Database_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_Database_Name_Name {
            get {
                return ResourceManager.GetString("N_Database_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_EventDetailsHyperlink_Name {
            get {
                return ResourceManager.GetString("N_EventDetailsHyperlink_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Description_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Description_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_EndTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_EndTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_EndTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_EndTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Id_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Id_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Name_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Name_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Path_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_Path_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Path_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Path_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Severity_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_Severity_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_Severity_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_Severity_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_StartTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_StartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_StartTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_StartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerExpression_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerExpression_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerExpression_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerExpression_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerName_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerName_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerName_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerName_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrame_TriggerTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrame_TriggerTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Description_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Description_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_DisplayName_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_DisplayName_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_EmbeddedImage_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_EmbeddedImage_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_EmbeddedImage_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_EmbeddedImage_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_File_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_File_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_File_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_File_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_FileAuthor_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_FileAuthor_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_FileAuthor_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_FileAuthor_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_FileName_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_FileName_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_FileName_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_FileName_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Hyperlink {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Hyperlink", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Id_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Id_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsBadValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsBadValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsBadValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsBadValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsBadValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsBadValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsBadValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsBadValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsQuestionableValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsQuestionableValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsQuestionableValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsQuestionableValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsQuestionableValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsQuestionableValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_IsQuestionableValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_IsQuestionableValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Name_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Name_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Path_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Path_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_Path_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_Path_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_TimeStampAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_TimeStampAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_TimeStampAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_TimeStampAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_TimeStampAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_TimeStampAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_TimeStampAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_TimeStampAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_UOM_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_UOM_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_UOM_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_UOM_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_URL {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_URL", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_ValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_ValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_ValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_ValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_ValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_ValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_EventFrameAttribute_ValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_EventFrameAttribute_ValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Description_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Description_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_EscalationLevel_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_EscalationLevel_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_EscalationLevel_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_EscalationLevel_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_EvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_EvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_EvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_EvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Id_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Id_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Name_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Name_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_NotificationClosedMessage_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_NotificationClosedMessage_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_NotificationClosedMessage_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_NotificationClosedMessage_Name", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Path_Description {
            get {
                return ResourceManager.GetString("N_NotificationRule_Path_Description", resourceCulture);
            }
        }
        
        internal static string N_NotificationRule_Path_Name {
            get {
                return ResourceManager.GetString("N_NotificationRule_Path_Name", resourceCulture);
            }
        }
        
        internal static string N_System_Description_Description {
            get {
                return ResourceManager.GetString("N_System_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_System_Description_Name {
            get {
                return ResourceManager.GetString("N_System_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_System_Id_Description {
            get {
                return ResourceManager.GetString("N_System_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_System_Id_Name {
            get {
                return ResourceManager.GetString("N_System_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_System_Name {
            get {
                return ResourceManager.GetString("N_System_Name", resourceCulture);
            }
        }
        
        internal static string N_System_Name_Description {
            get {
                return ResourceManager.GetString("N_System_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_System_Name_Name {
            get {
                return ResourceManager.GetString("N_System_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_Description_Description {
            get {
                return ResourceManager.GetString("N_Target_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_Target_Description_Name {
            get {
                return ResourceManager.GetString("N_Target_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_FullPath_Description {
            get {
                return ResourceManager.GetString("N_Target_FullPath_Description", resourceCulture);
            }
        }
        
        internal static string N_Target_FullPath_Name {
            get {
                return ResourceManager.GetString("N_Target_FullPath_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_Id_Description {
            get {
                return ResourceManager.GetString("N_Target_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_Target_Id_Name {
            get {
                return ResourceManager.GetString("N_Target_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_Name {
            get {
                return ResourceManager.GetString("N_Target_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_Name_Description {
            get {
                return ResourceManager.GetString("N_Target_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_Target_Name_Name {
            get {
                return ResourceManager.GetString("N_Target_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_Target_Path_Description {
            get {
                return ResourceManager.GetString("N_Target_Path_Description", resourceCulture);
            }
        }
        
        internal static string N_Target_Path_Name {
            get {
                return ResourceManager.GetString("N_Target_Path_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Description_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Description_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Description_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Description_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_DisplayName_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_DisplayName_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_EmbeddedImage_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_EmbeddedImage_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_EmbeddedImage_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_EmbeddedImage_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_File_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_File_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_File_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_File_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FileAuthor_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FileAuthor_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FileAuthor_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FileAuthor_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FileName_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FileName_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FileName_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FileName_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FullPath_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FullPath_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_FullPath_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_FullPath_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Hyperlink_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Hyperlink_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Id_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Id_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Id_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Id_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsBadValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsBadValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsBadValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsBadValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsBadValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsBadValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsBadValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsBadValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsQuestionableValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsQuestionableValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsQuestionableValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsQuestionableValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsQuestionableValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsQuestionableValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_IsQuestionableValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_IsQuestionableValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Name_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Name_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Name_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Name_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Path_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Path_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_Path_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_Path_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_TimeStampAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_TimeStampAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_TimeStampAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_TimeStampAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_TimeStampAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_TimeStampAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_TimeStampAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_TimeStampAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_UOM_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_UOM_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_UOM_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_UOM_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_URL_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_URL_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_ValueAtEvaluationTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_ValueAtEvaluationTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_ValueAtEvaluationTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_ValueAtEvaluationTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_ValueAtStartTime_Description {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_ValueAtStartTime_Description", resourceCulture);
            }
        }
        
        internal static string N_TargetElementAttribute_ValueAtStartTime_Name {
            get {
                return ResourceManager.GetString("N_TargetElementAttribute_ValueAtStartTime_Name", resourceCulture);
            }
        }
        
        internal static string N_TriggeringCondition_IsNotificationClosed_Description {
            get {
                return ResourceManager.GetString("N_TriggeringCondition_IsNotificationClosed_Description", resourceCulture);
            }
        }
        
        internal static string N_TriggeringCondition_IsNotificationClosed_Name {
            get {
                return ResourceManager.GetString("N_TriggeringCondition_IsNotificationClosed_Name", resourceCulture);
            }
        }
        
        internal static string N_TriggeringCondition_Name {
            get {
                return ResourceManager.GetString("N_TriggeringCondition_Name", resourceCulture);
            }
        }
    }
}
