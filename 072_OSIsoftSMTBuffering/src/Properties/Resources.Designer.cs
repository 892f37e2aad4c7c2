namespace OSIsoft.SMT.Buffering.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OSIsoft.SMT.Buffering.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string A_five_minute_timeout_has_been_reached_while_waiting_for_PI_Buffer_Subsystem_to_complete_its_startup___Would_you_like_to_continue_waiting_ {
            get {
                return ResourceManager.GetString("A_five_minute_timeout_has_been_reached_while_waiting_for_PI_Buffer_Subsystem_to_complete_its_startup___Would_you_like_to_continue_waiting_", resourceCulture);
            }
        }
        
        internal static string A_mapping_for_the_windows_account___0___on_server___1___already_exists___To_modify_or_remove_that_mapping__please_use_PI_System_Management_Tools_and_retry_ {
            get {
                return ResourceManager.GetString("A_mapping_for_the_windows_account___0___on_server___1___already_exists___To_modify_or_remove_that_mapping__please_use_PI_System_Management_Tools_and_retry_", resourceCulture);
            }
        }
        
        internal static string Adding_server___0___to_the_local_known_servers_table_ {
            get {
                return ResourceManager.GetString("Adding_server___0___to_the_local_known_servers_table_", resourceCulture);
            }
        }
        
        internal static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        internal static string Allowed {
            get {
                return ResourceManager.GetString("Allowed", resourceCulture);
            }
        }
        
        internal static string Allowed__default_ {
            get {
                return ResourceManager.GetString("Allowed__default_", resourceCulture);
            }
        }
        
        internal static string Always_buffer {
            get {
                return ResourceManager.GetString("Always_buffer", resourceCulture);
            }
        }
        
        internal static string An_unknown_PI_Data_Archive_resolves_to_the_same_DNS_entry_ {
            get {
                return ResourceManager.GetString("An_unknown_PI_Data_Archive_resolves_to_the_same_DNS_entry_", resourceCulture);
            }
        }
        
        internal static string An_unknown_PI_collective_resolves_to_the_same_DNS_entry_ {
            get {
                return ResourceManager.GetString("An_unknown_PI_collective_resolves_to_the_same_DNS_entry_", resourceCulture);
            }
        }
        
        internal static string An_unknown_server_resolves_to_the_same_DNS_entry_ {
            get {
                return ResourceManager.GetString("An_unknown_server_resolves_to_the_same_DNS_entry_", resourceCulture);
            }
        }
        
        internal static string Any {
            get {
                return ResourceManager.GetString("Any", resourceCulture);
            }
        }
        
        internal static string Any__default_ {
            get {
                return ResourceManager.GetString("Any__default_", resourceCulture);
            }
        }
        
        internal static string Applying_configuration_changes_has_taken_more_than_5_minutes__would_you_like_to_continue_waiting_ {
            get {
                return ResourceManager.GetString("Applying_configuration_changes_has_taken_more_than_5_minutes__would_you_like_to_continue_waiting_", resourceCulture);
            }
        }
        
        internal static string Are_you_sure_you_want_to_exit_ {
            get {
                return ResourceManager.GetString("Are_you_sure_you_want_to_exit_", resourceCulture);
            }
        }
        
        internal static string Are_you_sure_you_want_to_exit_and_cancel_the_new_installation_wizard_ {
            get {
                return ResourceManager.GetString("Are_you_sure_you_want_to_exit_and_cancel_the_new_installation_wizard_", resourceCulture);
            }
        }
        
        internal static string Are_you_sure_you_want_to_exit_and_cancel_the_upgrade_wizard_ {
            get {
                return ResourceManager.GetString("Are_you_sure_you_want_to_exit_and_cancel_the_upgrade_wizard_", resourceCulture);
            }
        }
        
        internal static string Attempting_to_connect_to_server___0___to_confirm_connection_ {
            get {
                return ResourceManager.GetString("Attempting_to_connect_to_server___0___to_confirm_connection_", resourceCulture);
            }
        }
        
        internal static string B {
            get {
                return ResourceManager.GetString("B", resourceCulture);
            }
        }
        
        internal static string Browsing_for_a_PI_identity_is_not_supported_on_PI_data_archive_version_3_4_375_or_earlier_ {
            get {
                return ResourceManager.GetString("Browsing_for_a_PI_identity_is_not_supported_on_PI_data_archive_version_3_4_375_or_earlier_", resourceCulture);
            }
        }
        
        internal static string Buffer_Report {
            get {
                return ResourceManager.GetString("Buffer_Report", resourceCulture);
            }
        }
        
        internal static string Buffer_Report__0__txt {
            get {
                return ResourceManager.GetString("Buffer_Report__0__txt", resourceCulture);
            }
        }
        
        internal static string Buffer_Report_txt {
            get {
                return ResourceManager.GetString("Buffer_Report_txt", resourceCulture);
            }
        }
        
        internal static string Buffer_if_possible__default_ {
            get {
                return ResourceManager.GetString("Buffer_if_possible__default_", resourceCulture);
            }
        }
        
        internal static string Buffer_state_has_been_set_to_Dismounted_for_server___0___ {
            get {
                return ResourceManager.GetString("Buffer_state_has_been_set_to_Dismounted_for_server___0___", resourceCulture);
            }
        }
        
        internal static string Buffer_state_has_been_set_to_Not_Posting_for_server___0___ {
            get {
                return ResourceManager.GetString("Buffer_state_has_been_set_to_Not_Posting_for_server___0___", resourceCulture);
            }
        }
        
        internal static string Buffering_Configuration {
            get {
                return ResourceManager.GetString("Buffering_Configuration", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager {
            get {
                return ResourceManager.GetString("Buffering_Manager", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager_Upgrade_Add_server_wizard_s_currently_displayed_page_can_not_be_determined___Going_back_to_first_page_ {
            get {
                return ResourceManager.GetString("Buffering_Manager_Upgrade_Add_server_wizard_s_currently_displayed_page_can_not_be_determined___Going_back_to_first_page_", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager___Add_Data_Server_Wizard {
            get {
                return ResourceManager.GetString("Buffering_Manager___Add_Data_Server_Wizard", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager___Check_Data_ServerWizard {
            get {
                return ResourceManager.GetString("Buffering_Manager___Check_Data_ServerWizard", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager___New_Install_Wizard {
            get {
                return ResourceManager.GetString("Buffering_Manager___New_Install_Wizard", resourceCulture);
            }
        }
        
        internal static string Buffering_Manager___Upgrade_Wizard {
            get {
                return ResourceManager.GetString("Buffering_Manager___Upgrade_Wizard", resourceCulture);
            }
        }
        
        internal static string Buffering_data {
            get {
                return ResourceManager.GetString("Buffering_data", resourceCulture);
            }
        }
        
        internal static string Buffering_mapping_for_local_pibufss_service {
            get {
                return ResourceManager.GetString("Buffering_mapping_for_local_pibufss_service", resourceCulture);
            }
        }
        
        internal static string Buffering_mapping_for_node__0_ {
            get {
                return ResourceManager.GetString("Buffering_mapping_for_node__0_", resourceCulture);
            }
        }
        
        internal static string Buffering_successfully {
            get {
                return ResourceManager.GetString("Buffering_successfully", resourceCulture);
            }
        }
        
        internal static string Buffering_to___0___failed____1_ {
            get {
                return ResourceManager.GetString("Buffering_to___0___failed____1_", resourceCulture);
            }
        }
        
        internal static string Buffering_trust_for_node__0__ {
            get {
                return ResourceManager.GetString("Buffering_trust_for_node__0__", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string Connection_timeout {
            get {
                return ResourceManager.GetString("Connection_timeout", resourceCulture);
            }
        }
        
        internal static string Copyright {
            get {
                return ResourceManager.GetString("Copyright", resourceCulture);
            }
        }
        
        internal static string Create_temporary_directory_ {
            get {
                return ResourceManager.GetString("Create_temporary_directory_", resourceCulture);
            }
        }
        
        internal static string Creating_PI_Buffering_Administrators_group_ {
            get {
                return ResourceManager.GetString("Creating_PI_Buffering_Administrators_group_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_mapping_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_mapping_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_mapping_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_mapping_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_mapping_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_mapping_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_mapping_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_mapping_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_trust_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_trust_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_trust_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_trust_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_trust_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_trust_", resourceCulture);
            }
        }
        
        internal static string Defining_a_PI_trust_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_ {
            get {
                return ResourceManager.GetString("Defining_a_PI_trust_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_", resourceCulture);
            }
        }
        
        internal static string Destinatino_file___0___for_server___1___already_exists_and_cannot_be_remove____2_ {
            get {
                return ResourceManager.GetString("Destinatino_file___0___for_server___1___already_exists_and_cannot_be_remove____2_", resourceCulture);
            }
        }
        
        internal static string Detected_PI_Interfaces {
            get {
                return ResourceManager.GetString("Detected_PI_Interfaces", resourceCulture);
            }
        }
        
        internal static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        internal static string Disallowed {
            get {
                return ResourceManager.GetString("Disallowed", resourceCulture);
            }
        }
        
        internal static string Disallowed__default_ {
            get {
                return ResourceManager.GetString("Disallowed__default_", resourceCulture);
            }
        }
        
        internal static string Dismounting_queue_files {
            get {
                return ResourceManager.GetString("Dismounting_queue_files", resourceCulture);
            }
        }
        
        internal static string Dismounting_queue_files__0_ {
            get {
                return ResourceManager.GetString("Dismounting_queue_files__0_", resourceCulture);
            }
        }
        
        internal static string Do_not_buffer {
            get {
                return ResourceManager.GetString("Do_not_buffer", resourceCulture);
            }
        }
        
        internal static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        internal static string Enables_users_to_configure_the_PI_Buffer_Subsystem {
            get {
                return ResourceManager.GetString("Enables_users_to_configure_the_PI_Buffer_Subsystem", resourceCulture);
            }
        }
        
        internal static string Enabling_buffering {
            get {
                return ResourceManager.GetString("Enabling_buffering", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string Error_Creating_Authentication_Method {
            get {
                return ResourceManager.GetString("Error_Creating_Authentication_Method", resourceCulture);
            }
        }
        
        internal static string Error_Creating_Mapping {
            get {
                return ResourceManager.GetString("Error_Creating_Mapping", resourceCulture);
            }
        }
        
        internal static string Error_Creating_Trust {
            get {
                return ResourceManager.GetString("Error_Creating_Trust", resourceCulture);
            }
        }
        
        internal static string Error_Resolving_Account {
            get {
                return ResourceManager.GetString("Error_Resolving_Account", resourceCulture);
            }
        }
        
        internal static string Error_adding_server___0___to_the_known_servers_table___1_ {
            get {
                return ResourceManager.GetString("Error_adding_server___0___to_the_known_servers_table___1_", resourceCulture);
            }
        }
        
        internal static string Error_checking_PI_security___0_ {
            get {
                return ResourceManager.GetString("Error_checking_PI_security___0_", resourceCulture);
            }
        }
        
        internal static string Error_checking_startup_modes_for_local_windows_services___0_ {
            get {
                return ResourceManager.GetString("Error_checking_startup_modes_for_local_windows_services___0_", resourceCulture);
            }
        }
        
        internal static string Error_code___0_ {
            get {
                return ResourceManager.GetString("Error_code___0_", resourceCulture);
            }
        }
        
        internal static string Error_connecting_to_server___0___to_confirm_connection___1_ {
            get {
                return ResourceManager.GetString("Error_connecting_to_server___0___to_confirm_connection___1_", resourceCulture);
            }
        }
        
        internal static string Error_creating_mapping____0_ {
            get {
                return ResourceManager.GetString("Error_creating_mapping____0_", resourceCulture);
            }
        }
        
        internal static string Error_creating_trust____0_ {
            get {
                return ResourceManager.GetString("Error_creating_trust____0_", resourceCulture);
            }
        }
        
        internal static string Error_launching_browser_to_access_user_voice___0_ {
            get {
                return ResourceManager.GetString("Error_launching_browser_to_access_user_voice___0_", resourceCulture);
            }
        }
        
        internal static string Error_looking_up_account_name_for_well_known_service_sid___0______1_ {
            get {
                return ResourceManager.GetString("Error_looking_up_account_name_for_well_known_service_sid___0______1_", resourceCulture);
            }
        }
        
        internal static string Error_looking_up_account_sid_for___0______1_ {
            get {
                return ResourceManager.GetString("Error_looking_up_account_sid_for___0______1_", resourceCulture);
            }
        }
        
        internal static string Error_looking_up_server_based_on_the_alias_in_the_known_servers_table___0_____1_ {
            get {
                return ResourceManager.GetString("Error_looking_up_server_based_on_the_alias_in_the_known_servers_table___0_____1_", resourceCulture);
            }
        }
        
        internal static string Error_resolving_Windows_Security_SID_to_an_account_name____0_ {
            get {
                return ResourceManager.GetString("Error_resolving_Windows_Security_SID_to_an_account_name____0_", resourceCulture);
            }
        }
        
        internal static string Error_restarting_service___0_ {
            get {
                return ResourceManager.GetString("Error_restarting_service___0_", resourceCulture);
            }
        }
        
        internal static string Error_retrieving_buffer_session_information_from_PI_Buffer_Subsystem____0_ {
            get {
                return ResourceManager.GetString("Error_retrieving_buffer_session_information_from_PI_Buffer_Subsystem____0_", resourceCulture);
            }
        }
        
        internal static string Error_retrieving_last_sync_record_id_from_secondary_node___0___on_collective___1_____2_ {
            get {
                return ResourceManager.GetString("Error_retrieving_last_sync_record_id_from_secondary_node___0___on_collective___1_____2_", resourceCulture);
            }
        }
        
        internal static string Error_retrieving_server_from_the_KST___0_____1_ {
            get {
                return ResourceManager.GetString("Error_retrieving_server_from_the_KST___0_____1_", resourceCulture);
            }
        }
        
        internal static string Error_retrieving_server_from_the_known_servers_table___0_____1_ {
            get {
                return ResourceManager.GetString("Error_retrieving_server_from_the_known_servers_table___0_____1_", resourceCulture);
            }
        }
        
        internal static string Error_when_trying_to_create_the_PI_Buffering_Administrators_group____0_ {
            get {
                return ResourceManager.GetString("Error_when_trying_to_create_the_PI_Buffering_Administrators_group____0_", resourceCulture);
            }
        }
        
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        internal static string Exit_add_server_wizard {
            get {
                return ResourceManager.GetString("Exit_add_server_wizard", resourceCulture);
            }
        }
        
        internal static string Exit_check_server_wizard {
            get {
                return ResourceManager.GetString("Exit_check_server_wizard", resourceCulture);
            }
        }
        
        internal static string Exit_new_installation_wizard {
            get {
                return ResourceManager.GetString("Exit_new_installation_wizard", resourceCulture);
            }
        }
        
        internal static string Exit_upgrade_wizard {
            get {
                return ResourceManager.GetString("Exit_upgrade_wizard", resourceCulture);
            }
        }
        
        internal static string File___0___already_exists__removing_ {
            get {
                return ResourceManager.GetString("File___0___already_exists__removing_", resourceCulture);
            }
        }
        
        internal static string File___0___for_server___1___cannot_be_moved____2__manually {
            get {
                return ResourceManager.GetString("File___0___for_server___1___cannot_be_moved____2__manually", resourceCulture);
            }
        }
        
        internal static string File___0___no_longer_exists__skipping_ {
            get {
                return ResourceManager.GetString("File___0___no_longer_exists__skipping_", resourceCulture);
            }
        }
        
        internal static string Flush_cycle {
            get {
                return ResourceManager.GetString("Flush_cycle", resourceCulture);
            }
        }
        
        internal static string Forcing_queuing {
            get {
                return ResourceManager.GetString("Forcing_queuing", resourceCulture);
            }
        }
        
        internal static string Found_parameters_in____ {
            get {
                return ResourceManager.GetString("Found_parameters_in____", resourceCulture);
            }
        }
        
        internal static string Found_parameters_in____Not_specified {
            get {
                return ResourceManager.GetString("Found_parameters_in____Not_specified", resourceCulture);
            }
        }
        
        internal static string Found_parameters_in____cannot_parse {
            get {
                return ResourceManager.GetString("Found_parameters_in____cannot_parse", resourceCulture);
            }
        }
        
        internal static string GB {
            get {
                return ResourceManager.GetString("GB", resourceCulture);
            }
        }
        
        internal static string Generic_error_connecting_to_server___0___to_confirm_connection___1_ {
            get {
                return ResourceManager.GetString("Generic_error_connecting_to_server___0___to_confirm_connection___1_", resourceCulture);
            }
        }
        
        internal static string Generic_error_while_browsing_for_PI_identities____0_ {
            get {
                return ResourceManager.GetString("Generic_error_while_browsing_for_PI_identities____0_", resourceCulture);
            }
        }
        
        internal static string Global {
            get {
                return ResourceManager.GetString("Global", resourceCulture);
            }
        }
        
        internal static string Global_health___0_ {
            get {
                return ResourceManager.GetString("Global_health___0_", resourceCulture);
            }
        }
        
        internal static string Good {
            get {
                return ResourceManager.GetString("Good", resourceCulture);
            }
        }
        
        internal static string Health_information_cannot_be_found_ {
            get {
                return ResourceManager.GetString("Health_information_cannot_be_found_", resourceCulture);
            }
        }
        
        internal static string Health_is_in_an_unknown_state {
            get {
                return ResourceManager.GetString("Health_is_in_an_unknown_state", resourceCulture);
            }
        }
        
        internal static string Help_File_Error {
            get {
                return ResourceManager.GetString("Help_File_Error", resourceCulture);
            }
        }
        
        internal static string Illegal_characters_specified__value_must_be_numeric_ {
            get {
                return ResourceManager.GetString("Illegal_characters_specified__value_must_be_numeric_", resourceCulture);
            }
        }
        
        internal static string Illegal_value_specified__value_is_greater_than_maximum_allowed___0___ {
            get {
                return ResourceManager.GetString("Illegal_value_specified__value_is_greater_than_maximum_allowed___0___", resourceCulture);
            }
        }
        
        internal static string Illegal_value_specified__value_is_less_than_minimum_allowed___0___ {
            get {
                return ResourceManager.GetString("Illegal_value_specified__value_is_less_than_minimum_allowed___0___", resourceCulture);
            }
        }
        
        internal static string Illegal_value_specified__value_is_outside_of_allowable_range_ {
            get {
                return ResourceManager.GetString("Illegal_value_specified__value_is_outside_of_allowable_range_", resourceCulture);
            }
        }
        
        internal static string Informational {
            get {
                return ResourceManager.GetString("Informational", resourceCulture);
            }
        }
        
        internal static string Interface_bat_files___0__ {
            get {
                return ResourceManager.GetString("Interface_bat_files___0__", resourceCulture);
            }
        }
        
        internal static string Invalid_username_or_password_ {
            get {
                return ResourceManager.GetString("Invalid_username_or_password_", resourceCulture);
            }
        }
        
        internal static string KB {
            get {
                return ResourceManager.GetString("KB", resourceCulture);
            }
        }
        
        internal static string Keeping_queue_files_in_same_location_ {
            get {
                return ResourceManager.GetString("Keeping_queue_files_in_same_location_", resourceCulture);
            }
        }
        
        internal static string Looking_for_host_parameter_in___0_ {
            get {
                return ResourceManager.GetString("Looking_for_host_parameter_in___0_", resourceCulture);
            }
        }
        
        internal static string MB {
            get {
                return ResourceManager.GetString("MB", resourceCulture);
            }
        }
        
        internal static string Machine_is_not_on_a_domain_ {
            get {
                return ResourceManager.GetString("Machine_is_not_on_a_domain_", resourceCulture);
            }
        }
        
        internal static string Milliseconds {
            get {
                return ResourceManager.GetString("Milliseconds", resourceCulture);
            }
        }
        
        internal static string Moving__2__queue_file_s__from___0___to___1___ {
            get {
                return ResourceManager.GetString("Moving__2__queue_file_s__from___0___to___1___", resourceCulture);
            }
        }
        
        internal static string Moving__2__recover_file_s__from___0___to___1___ {
            get {
                return ResourceManager.GetString("Moving__2__recover_file_s__from___0___to___1___", resourceCulture);
            }
        }
        
        internal static string Moving___0___ {
            get {
                return ResourceManager.GetString("Moving___0___", resourceCulture);
            }
        }
        
        internal static string Moving_file__0__of__1_ {
            get {
                return ResourceManager.GetString("Moving_file__0__of__1_", resourceCulture);
            }
        }
        
        internal static string Moving_file__3__of__4__Server___1__From___0__To___2_ {
            get {
                return ResourceManager.GetString("Moving_file__3__of__4__Server___1__From___0__To___2_", resourceCulture);
            }
        }
        
        internal static string N_A {
            get {
                return ResourceManager.GetString("N_A", resourceCulture);
            }
        }
        
        internal static string Name_0_Assembly_Version_0_File_Version_0_Path {
            get {
                return ResourceManager.GetString("Name_0_Assembly_Version_0_File_Version_0_Path", resourceCulture);
            }
        }
        
        internal static string No_buffer_queue_files_found_in_directory___0___for_server___1___ {
            get {
                return ResourceManager.GetString("No_buffer_queue_files_found_in_directory___0___for_server___1___", resourceCulture);
            }
        }
        
        internal static string No_queue_files_found_to_move_ {
            get {
                return ResourceManager.GetString("No_queue_files_found_to_move_", resourceCulture);
            }
        }
        
        internal static string No_recovery_files_found_to_move_ {
            get {
                return ResourceManager.GetString("No_recovery_files_found_to_move_", resourceCulture);
            }
        }
        
        internal static string No_upgrade_report_was_found_ {
            get {
                return ResourceManager.GetString("No_upgrade_report_was_found_", resourceCulture);
            }
        }
        
        internal static string Not_all_buffer_health_states_could_be_retrieved_ {
            get {
                return ResourceManager.GetString("Not_all_buffer_health_states_could_be_retrieved_", resourceCulture);
            }
        }
        
        internal static string Not_configured {
            get {
                return ResourceManager.GetString("Not_configured", resourceCulture);
            }
        }
        
        internal static string Not_found {
            get {
                return ResourceManager.GetString("Not_found", resourceCulture);
            }
        }
        
        internal static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }
        
        internal static string Off__default_ {
            get {
                return ResourceManager.GetString("Off__default_", resourceCulture);
            }
        }
        
        internal static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }
        
        internal static string On__default_ {
            get {
                return ResourceManager.GetString("On__default_", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthAllFalse {
            get {
                return ResourceManager.GetString("PIBufferHealthAllFalse", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthAllTrue {
            get {
                return ResourceManager.GetString("PIBufferHealthAllTrue", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthConnectedSendingOkFalse {
            get {
                return ResourceManager.GetString("PIBufferHealthConnectedSendingOkFalse", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthConnectedSendingOkSendingEnabledFalse {
            get {
                return ResourceManager.GetString("PIBufferHealthConnectedSendingOkSendingEnabledFalse", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthCriticalError {
            get {
                return ResourceManager.GetString("PIBufferHealthCriticalError", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthError {
            get {
                return ResourceManager.GetString("PIBufferHealthError", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthOk {
            get {
                return ResourceManager.GetString("PIBufferHealthOk", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthSendingFalse {
            get {
                return ResourceManager.GetString("PIBufferHealthSendingFalse", resourceCulture);
            }
        }
        
        internal static string PIBufferHealthWarning {
            get {
                return ResourceManager.GetString("PIBufferHealthWarning", resourceCulture);
            }
        }
        
        internal static string PI_Buffer_Subsystem_does_not_support_buffering_to_the_loopback_address___Please_use_the_machine_name_or_IP_address_to_buffer_to_the_local_machine_ {
            get {
                return ResourceManager.GetString("PI_Buffer_Subsystem_does_not_support_buffering_to_the_loopback_address___Please_use_the_machine_name_or_IP_address_to_buffer_to_the_local_machine_", resourceCulture);
            }
        }
        
        internal static string PI_Data_Archive_Security {
            get {
                return ResourceManager.GetString("PI_Data_Archive_Security", resourceCulture);
            }
        }
        
        internal static string PI_Message_Log {
            get {
                return ResourceManager.GetString("PI_Message_Log", resourceCulture);
            }
        }
        
        internal static string PI_buffer_health_state_is_unknown_ {
            get {
                return ResourceManager.GetString("PI_buffer_health_state_is_unknown_", resourceCulture);
            }
        }
        
        internal static string PI_group {
            get {
                return ResourceManager.GetString("PI_group", resourceCulture);
            }
        }
        
        internal static string PI_identity {
            get {
                return ResourceManager.GetString("PI_identity", resourceCulture);
            }
        }
        
        internal static string PI_trust {
            get {
                return ResourceManager.GetString("PI_trust", resourceCulture);
            }
        }
        
        internal static string PI_trust__default_ {
            get {
                return ResourceManager.GetString("PI_trust__default_", resourceCulture);
            }
        }
        
        internal static string PI_user {
            get {
                return ResourceManager.GetString("PI_user", resourceCulture);
            }
        }
        
        internal static string Pause_rate {
            get {
                return ResourceManager.GetString("Pause_rate", resourceCulture);
            }
        }
        
        internal static string Post_timeout {
            get {
                return ResourceManager.GetString("Post_timeout", resourceCulture);
            }
        }
        
        internal static string Queue_size {
            get {
                return ResourceManager.GetString("Queue_size", resourceCulture);
            }
        }
        
        internal static string Registration_check_interval {
            get {
                return ResourceManager.GetString("Registration_check_interval", resourceCulture);
            }
        }
        
        internal static string Registration_timeout {
            get {
                return ResourceManager.GetString("Registration_timeout", resourceCulture);
            }
        }
        
        internal static string Reloading_PI_buffering_configuration_ {
            get {
                return ResourceManager.GetString("Reloading_PI_buffering_configuration_", resourceCulture);
            }
        }
        
        internal static string Restarting_Buffering_on_server___0___ {
            get {
                return ResourceManager.GetString("Restarting_Buffering_on_server___0___", resourceCulture);
            }
        }
        
        internal static string Restarting_buffering {
            get {
                return ResourceManager.GetString("Restarting_buffering", resourceCulture);
            }
        }
        
        internal static string Retry_rate {
            get {
                return ResourceManager.GetString("Retry_rate", resourceCulture);
            }
        }
        
        internal static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        internal static string Scan_PI_interfaces_for_PI_Data_Archives_ {
            get {
                return ResourceManager.GetString("Scan_PI_interfaces_for_PI_Data_Archives_", resourceCulture);
            }
        }
        
        internal static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        internal static string Select_Servers {
            get {
                return ResourceManager.GetString("Select_Servers", resourceCulture);
            }
        }
        
        internal static string Select_from_server {
            get {
                return ResourceManager.GetString("Select_from_server", resourceCulture);
            }
        }
        
        internal static string Select_the_folder_to_use_for_the_PI_Buffering_queue_location_ {
            get {
                return ResourceManager.GetString("Select_the_folder_to_use_for_the_PI_Buffering_queue_location_", resourceCulture);
            }
        }
        
        internal static string Send_rate {
            get {
                return ResourceManager.GetString("Send_rate", resourceCulture);
            }
        }
        
        internal static string Sending_data {
            get {
                return ResourceManager.GetString("Sending_data", resourceCulture);
            }
        }
        
        internal static string Services_Restart {
            get {
                return ResourceManager.GetString("Services_Restart", resourceCulture);
            }
        }
        
        internal static string Session_information_for_server___0___does_not_contain_expected_results_ {
            get {
                return ResourceManager.GetString("Session_information_for_server___0___does_not_contain_expected_results_", resourceCulture);
            }
        }
        
        internal static string Session_information_for_server___0___does_not_contain_expected_results___Would_you_like_to_continue_waiting_ {
            get {
                return ResourceManager.GetString("Session_information_for_server___0___does_not_contain_expected_results___Would_you_like_to_continue_waiting_", resourceCulture);
            }
        }
        
        internal static string Session_information_for_server___0___was_not_returned_ {
            get {
                return ResourceManager.GetString("Session_information_for_server___0___was_not_returned_", resourceCulture);
            }
        }
        
        internal static string Session_information_for_server___0___was_not_returned___Would_you_like_to_continue_waiting_ {
            get {
                return ResourceManager.GetString("Session_information_for_server___0___was_not_returned___Would_you_like_to_continue_waiting_", resourceCulture);
            }
        }
        
        internal static string Setting_bufserv_to_disabled_ {
            get {
                return ResourceManager.GetString("Setting_bufserv_to_disabled_", resourceCulture);
            }
        }
        
        internal static string Setting_bufservx64_to_disabled_ {
            get {
                return ResourceManager.GetString("Setting_bufservx64_to_disabled_", resourceCulture);
            }
        }
        
        internal static string Severe_Warning {
            get {
                return ResourceManager.GetString("Severe_Warning", resourceCulture);
            }
        }
        
        internal static string Silencing_global_issue_ID___0___ {
            get {
                return ResourceManager.GetString("Silencing_global_issue_ID___0___", resourceCulture);
            }
        }
        
        internal static string Silencing_issue_ID___0___on_collective___1___ {
            get {
                return ResourceManager.GetString("Silencing_issue_ID___0___on_collective___1___", resourceCulture);
            }
        }
        
        internal static string Silencing_issue_ID___0___on_member___1___on_collective___2___ {
            get {
                return ResourceManager.GetString("Silencing_issue_ID___0___on_member___1___on_collective___2___", resourceCulture);
            }
        }
        
        internal static string Silencing_issue_ID___0___on_server___1___ {
            get {
                return ResourceManager.GetString("Silencing_issue_ID___0___on_server___1___", resourceCulture);
            }
        }
        
        internal static string Stopping_buffering {
            get {
                return ResourceManager.GetString("Stopping_buffering", resourceCulture);
            }
        }
        
        internal static string Stopping_buffering_for_server__0_ {
            get {
                return ResourceManager.GetString("Stopping_buffering_for_server__0_", resourceCulture);
            }
        }
        
        internal static string Successfully_added_server___0___ {
            get {
                return ResourceManager.GetString("Successfully_added_server___0___", resourceCulture);
            }
        }
        
        internal static string Successfully_connected_to_server___0___ {
            get {
                return ResourceManager.GetString("Successfully_connected_to_server___0___", resourceCulture);
            }
        }
        
        internal static string TB {
            get {
                return ResourceManager.GetString("TB", resourceCulture);
            }
        }
        
        internal static string Text_documents___0__ {
            get {
                return ResourceManager.GetString("Text_documents___0__", resourceCulture);
            }
        }
        
        internal static string The_PI_Buffer_Subsystem_has_not_passed_all_security_tests___Would_you_like_to_continue_anyway_ {
            get {
                return ResourceManager.GetString("The_PI_Buffer_Subsystem_has_not_passed_all_security_tests___Would_you_like_to_continue_anyway_", resourceCulture);
            }
        }
        
        internal static string The_upgrade_report_was_empty_ {
            get {
                return ResourceManager.GetString("The_upgrade_report_was_empty_", resourceCulture);
            }
        }
        
        internal static string There_are_no_buffered_points_in_error_ {
            get {
                return ResourceManager.GetString("There_are_no_buffered_points_in_error_", resourceCulture);
            }
        }
        
        internal static string There_are_no_buffered_points_in_error_for_this_server_ {
            get {
                return ResourceManager.GetString("There_are_no_buffered_points_in_error_for_this_server_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_displaying_the_save_file_dialog__outputting_the_buffer_report_to___0______1_ {
            get {
                return ResourceManager.GetString("There_was_an_error_displaying_the_save_file_dialog__outputting_the_buffer_report_to___0______1_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_moving_file___0____skipping____1_ {
            get {
                return ResourceManager.GetString("There_was_an_error_moving_file___0____skipping____1_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_reading_the_upgrade_report_XML____0_ {
            get {
                return ResourceManager.GetString("There_was_an_error_reading_the_upgrade_report_XML____0_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_removing_a_pre_existing_file___0____skipping____1_ {
            get {
                return ResourceManager.GetString("There_was_an_error_removing_a_pre_existing_file___0____skipping____1_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_retrieving_buffered_point_error_information____0_ {
            get {
                return ResourceManager.GetString("There_was_an_error_retrieving_buffered_point_error_information____0_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_retrieving_last_configuration_load_time_from_the_PI_Buffer_Subsystem___0_ {
            get {
                return ResourceManager.GetString("There_was_an_error_retrieving_last_configuration_load_time_from_the_PI_Buffer_Subsystem___0_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_scanning_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_ {
            get {
                return ResourceManager.GetString("There_was_an_error_scanning_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_scanning_existing_buffering_and_interface_configuration___Please_check_the_Windows_application_event_log_for_details_ {
            get {
                return ResourceManager.GetString("There_was_an_error_scanning_existing_buffering_and_interface_configuration___Please_check_the_Windows_application_event_log_for_details_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_updating_the_PIClient_ini____0_ {
            get {
                return ResourceManager.GetString("There_was_an_error_updating_the_PIClient_ini____0_", resourceCulture);
            }
        }
        
        internal static string There_was_an_error_upgrading_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_ {
            get {
                return ResourceManager.GetString("There_was_an_error_upgrading_buffering_configuration___Please_check_the_Windows_application_event_log_for_details_", resourceCulture);
            }
        }
        
        internal static string Timeout_getting_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0___ {
            get {
                return ResourceManager.GetString("Timeout_getting_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0___", resourceCulture);
            }
        }
        
        internal static string Timeout_getting_last_sync_record_id_from_secondary_node___0___on_collective___1___ {
            get {
                return ResourceManager.GetString("Timeout_getting_last_sync_record_id_from_secondary_node___0___on_collective___1___", resourceCulture);
            }
        }
        
        internal static string Timeout_waiting_for_configuration_changes_to_reload_ {
            get {
                return ResourceManager.GetString("Timeout_waiting_for_configuration_changes_to_reload_", resourceCulture);
            }
        }
        
        internal static string Timeout_waiting_for_last_sync_record_id_to_update_on_primary_node_on_collective___0___ {
            get {
                return ResourceManager.GetString("Timeout_waiting_for_last_sync_record_id_to_update_on_primary_node_on_collective___0___", resourceCulture);
            }
        }
        
        internal static string Timeout_waiting_for_loading_of_server_information_from_the_Known_Servers_Table__would_you_like_to_continue_waiting_ {
            get {
                return ResourceManager.GetString("Timeout_waiting_for_loading_of_server_information_from_the_Known_Servers_Table__would_you_like_to_continue_waiting_", resourceCulture);
            }
        }
        
        internal static string Unable_to_add___0___to_the_known_servers_table___The_computer_name_is_invalid_ {
            get {
                return ResourceManager.GetString("Unable_to_add___0___to_the_known_servers_table___The_computer_name_is_invalid_", resourceCulture);
            }
        }
        
        internal static string Unable_to_copy_data_to_the_clipboard___0_ {
            get {
                return ResourceManager.GetString("Unable_to_copy_data_to_the_clipboard___0_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_Data_Archive__0__resolves_to_the_same_DNS_entry_ {
            get {
                return ResourceManager.GetString("Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_Data_Archive__0__resolves_to_the_same_DNS_entry_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_collective__1__has_a_member___0___which_resolves_to_the_same_DNS_entry_ {
            get {
                return ResourceManager.GetString("Unable_to_create_a_new_entry_in_the_known_servers_table___The_PI_collective__1__has_a_member___0___which_resolves_to_the_same_DNS_entry_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_folder___0______1_ {
            get {
                return ResourceManager.GetString("Unable_to_create_folder___0______1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table__A_member_of_the_PI_collective__0__has_the_same_name_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table__A_member_of_the_PI_collective__0__has_the_same_name_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table__The_PI_collective__0__has_a_member___1___which_has_the_same_path_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table__The_PI_collective__0__has_a_member___1___which_has_the_same_path_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_Data_Archive_alias_with_the_same_name_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_Data_Archive_alias_with_the_same_name_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_collective_with_the_same_name_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table__There_is_an_existing_PI_collective_with_the_same_name_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table___A_PI_Data_Archive_has_the_same_name_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table___A_PI_Data_Archive_has_the_same_name_", resourceCulture);
            }
        }
        
        internal static string Unable_to_create_new_entry_in_the_known_servers_table___PI_Data_Archive__0__has_the_same_path_ {
            get {
                return ResourceManager.GetString("Unable_to_create_new_entry_in_the_known_servers_table___PI_Data_Archive__0__has_the_same_path_", resourceCulture);
            }
        }
        
        internal static string Unable_to_dismount_buffer_queue_files_for_server__0_____1___details {
            get {
                return ResourceManager.GetString("Unable_to_dismount_buffer_queue_files_for_server__0_____1___details", resourceCulture);
            }
        }
        
        internal static string Unable_to_dismount_buffer_queues_for_server__0____Please_check_the_windows_event_log {
            get {
                return ResourceManager.GetString("Unable_to_dismount_buffer_queues_for_server__0____Please_check_the_windows_event_log", resourceCulture);
            }
        }
        
        internal static string Unable_to_find_a_PI_Data_Archive_name_in_the_interface_batch_file__0__ {
            get {
                return ResourceManager.GetString("Unable_to_find_a_PI_Data_Archive_name_in_the_interface_batch_file__0__", resourceCulture);
            }
        }
        
        internal static string Unable_to_find_service___0_ {
            get {
                return ResourceManager.GetString("Unable_to_find_service___0_", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_directory_security {
            get {
                return ResourceManager.GetString("Unable_to_get_directory_security", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_file_name_for_file___0__Please_manually_move {
            get {
                return ResourceManager.GetString("Unable_to_get_file_name_for_file___0__Please_manually_move", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_file_name_for_file___0___ {
            get {
                return ResourceManager.GetString("Unable_to_get_file_name_for_file___0___", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0_____1_ {
            get {
                return ResourceManager.GetString("Unable_to_get_last_sync_record_id_after_authentication_method_creation_from_primary_node_on_collective___0_____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_last_sync_record_id_before_authentication_method_creation_from_primary_node_on_collective___0_____1_ {
            get {
                return ResourceManager.GetString("Unable_to_get_last_sync_record_id_before_authentication_method_creation_from_primary_node_on_collective___0_____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_get_machine_SID__assuming_machine_is_not_on_a_domain_ {
            get {
                return ResourceManager.GetString("Unable_to_get_machine_SID__assuming_machine_is_not_on_a_domain_", resourceCulture);
            }
        }
        
        internal static string Unable_to_launch_System_Information_application___0_ {
            get {
                return ResourceManager.GetString("Unable_to_launch_System_Information_application___0_", resourceCulture);
            }
        }
        
        internal static string Unable_to_launch_web_browser___0_ {
            get {
                return ResourceManager.GetString("Unable_to_launch_web_browser___0_", resourceCulture);
            }
        }
        
        internal static string Unable_to_locate_help_file___0__ {
            get {
                return ResourceManager.GetString("Unable_to_locate_help_file___0__", resourceCulture);
            }
        }
        
        internal static string Unable_to_locate_image_path_for_service___0_ {
            get {
                return ResourceManager.GetString("Unable_to_locate_image_path_for_service___0_", resourceCulture);
            }
        }
        
        internal static string Unable_to_mount_buffer_queues_and_start_buffering_for_server__0____Please_manually_start {
            get {
                return ResourceManager.GetString("Unable_to_mount_buffer_queues_and_start_buffering_for_server__0____Please_manually_start", resourceCulture);
            }
        }
        
        internal static string Unable_to_open_services_subkey_for_service__0____1_ {
            get {
                return ResourceManager.GetString("Unable_to_open_services_subkey_for_service__0____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_parse_ImagePath__0_____1_ {
            get {
                return ResourceManager.GetString("Unable_to_parse_ImagePath__0_____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_read_ImagePath_for_service_name__0____1_ {
            get {
                return ResourceManager.GetString("Unable_to_read_ImagePath_for_service_name__0____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_resolve_SID_for_windows_account__0_____1_ {
            get {
                return ResourceManager.GetString("Unable_to_resolve_SID_for_windows_account__0_____1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_retrieve_entry_details_for_connection___0__ {
            get {
                return ResourceManager.GetString("Unable_to_retrieve_entry_details_for_connection___0__", resourceCulture);
            }
        }
        
        internal static string Unable_to_set_directory_security {
            get {
                return ResourceManager.GetString("Unable_to_set_directory_security", resourceCulture);
            }
        }
        
        internal static string Unable_to_silence_global_issue_ID___0______1_ {
            get {
                return ResourceManager.GetString("Unable_to_silence_global_issue_ID___0______1_", resourceCulture);
            }
        }
        
        internal static string Unable_to_silence_issue_ID___0___on_collective___1______2_ {
            get {
                return ResourceManager.GetString("Unable_to_silence_issue_ID___0___on_collective___1______2_", resourceCulture);
            }
        }
        
        internal static string Unable_to_silence_issue_ID___0___on_member___1___on_collective___2______3_ {
            get {
                return ResourceManager.GetString("Unable_to_silence_issue_ID___0___on_member___1___on_collective___2______3_", resourceCulture);
            }
        }
        
        internal static string Unable_to_silence_issue_ID___0___on_server___1______2_ {
            get {
                return ResourceManager.GetString("Unable_to_silence_issue_ID___0___on_server___1______2_", resourceCulture);
            }
        }
        
        internal static string Unable_to_stop_buffering_for_server__0_____1_ {
            get {
                return ResourceManager.GetString("Unable_to_stop_buffering_for_server__0_____1_", resourceCulture);
            }
        }
        
        internal static string Unexpected_error_while_waiting_for_PI_Buffer_Subsystem_to_respond__Please_check_the_message_log_for_more_details_ {
            get {
                return ResourceManager.GetString("Unexpected_error_while_waiting_for_PI_Buffer_Subsystem_to_respond__Please_check_the_message_log_for_more_details_", resourceCulture);
            }
        }
        
        internal static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        internal static string Unknown_connection_type_specified___Cannot_continue_ {
            get {
                return ResourceManager.GetString("Unknown_connection_type_specified___Cannot_continue_", resourceCulture);
            }
        }
        
        internal static string Unknown_wizard_type {
            get {
                return ResourceManager.GetString("Unknown_wizard_type", resourceCulture);
            }
        }
        
        internal static string UpgradeCompleteFileName {
            get {
                return ResourceManager.GetString("UpgradeCompleteFileName", resourceCulture);
            }
        }
        
        internal static string Upgrade_complete_ {
            get {
                return ResourceManager.GetString("Upgrade_complete_", resourceCulture);
            }
        }
        
        internal static string Verification {
            get {
                return ResourceManager.GetString("Verification", resourceCulture);
            }
        }
        
        internal static string Version__0_ {
            get {
                return ResourceManager.GetString("Version__0_", resourceCulture);
            }
        }
        
        internal static string Waiting_for_configuration_changes_to_be_applied {
            get {
                return ResourceManager.GetString("Waiting_for_configuration_changes_to_be_applied", resourceCulture);
            }
        }
        
        internal static string Waiting_for_configuration_changes_to_be_applied___ {
            get {
                return ResourceManager.GetString("Waiting_for_configuration_changes_to_be_applied___", resourceCulture);
            }
        }
        
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        internal static string Welcome {
            get {
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        internal static string Windows_Security {
            get {
                return ResourceManager.GetString("Windows_Security", resourceCulture);
            }
        }
        
        internal static string Windows_Security_Error {
            get {
                return ResourceManager.GetString("Windows_Security_Error", resourceCulture);
            }
        }
        
        internal static string Windows_authentication {
            get {
                return ResourceManager.GetString("Windows_authentication", resourceCulture);
            }
        }
        
        internal static string Windows_authentication__default_ {
            get {
                return ResourceManager.GetString("Windows_authentication__default_", resourceCulture);
            }
        }
        
        internal static string You_have_selected___0___as_the_identity_for_a_connection___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_ {
            get {
                return ResourceManager.GetString("You_have_selected___0___as_the_identity_for_a_connection___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_", resourceCulture);
            }
        }
        
        internal static string You_have_selected___0___as_the_identity_for_a_mapping___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_ {
            get {
                return ResourceManager.GetString("You_have_selected___0___as_the_identity_for_a_mapping___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_", resourceCulture);
            }
        }
        
        internal static string You_have_selected___0___as_the_identity_for_a_trust___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_ {
            get {
                return ResourceManager.GetString("You_have_selected___0___as_the_identity_for_a_trust___OSIsoft_does_not_recommend_this_configuration___Are_you_sure_you_want_to_continue_", resourceCulture);
            }
        }
        
        internal static string _0___1__health___2_ {
            get {
                return ResourceManager.GetString("_0___1__health___2_", resourceCulture);
            }
        }
        
        internal static string _0____1__ {
            get {
                return ResourceManager.GetString("_0____1__", resourceCulture);
            }
        }
        
        internal static string _0__buffer_queue_files_found_in_directory___1___for_server___2___ {
            get {
                return ResourceManager.GetString("_0__buffer_queue_files_found_in_directory___1___for_server___2___", resourceCulture);
            }
        }
        
        internal static string _0__health___1_ {
            get {
                return ResourceManager.GetString("_0__health___1_", resourceCulture);
            }
        }
        
        internal static string _0__service_has_no_dependencies_ {
            get {
                return ResourceManager.GetString("_0__service_has_no_dependencies_", resourceCulture);
            }
        }
        
        internal static string _0__service_was_not_found_ {
            get {
                return ResourceManager.GetString("_0__service_was_not_found_", resourceCulture);
            }
        }
        
        internal static string _0_f1__days {
            get {
                return ResourceManager.GetString("_0_f1__days", resourceCulture);
            }
        }
        
        internal static string _0_f1__hours {
            get {
                return ResourceManager.GetString("_0_f1__hours", resourceCulture);
            }
        }
        
        internal static string _0_f1__minutes {
            get {
                return ResourceManager.GetString("_0_f1__minutes", resourceCulture);
            }
        }
        
        internal static string _0_f1__months {
            get {
                return ResourceManager.GetString("_0_f1__months", resourceCulture);
            }
        }
        
        internal static string _0_f1__seconds {
            get {
                return ResourceManager.GetString("_0_f1__seconds", resourceCulture);
            }
        }
        
        internal static string _0_f1__weeks {
            get {
                return ResourceManager.GetString("_0_f1__weeks", resourceCulture);
            }
        }
        
        internal static string _0_f1__years {
            get {
                return ResourceManager.GetString("_0_f1__years", resourceCulture);
            }
        }
        
        internal static string _1_event_per_second_ {
            get {
                return ResourceManager.GetString("_1_event_per_second_", resourceCulture);
            }
        }
        
        internal static string __0__events_per_second_ {
            get {
                return ResourceManager.GetString("__0__events_per_second_", resourceCulture);
            }
        }
        
        internal static string __1_event_per_second_ {
            get {
                return ResourceManager.GetString("__1_event_per_second_", resourceCulture);
            }
        }
    }
}
