/*
 * Loads the service's configuration data contract in the background and flattens it by reflection
 * into a sorted list of property items for the settings window. Nested data contracts are expanded
 * into their own properties, while hidden and extension-data properties are skipped. StringToShow
 * carries the loading text or the load error. SaveCommand stores the local output-attribute
 * suggestion, and only when loading succeeded sends the configuration object the items were built
 * from back to the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Input;
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.Management
{
    internal class ANServiceConfigurationViewModel : ANNotifyPropertyChanged
    {
        private readonly IANClientToManagerWCFContract _client;
        private ANServiceConfigurationDataContract _serviceConfiguration;
        private IEnumerable<ANReflectionPropertyViewModel> _items;
        private string _stringToShow;

        public ANServiceConfigurationViewModel(IANClientToManagerWCFContract client)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }
            this._client = client;
            // Passed by reference so the settings call can replace the default true.
            bool createPiPoint = true;
            
            this.SuggestedPIPointName = UserSettings.GetAnalysisOutputAttributeSuggestion(null, ref createPiPoint);
            this.CreatePiPoint = createPiPoint;

            // Fire-and-forget: the constructor returns before the items arrive, and Items stays
            // null until then.
            Load();

            SaveCommand = new ANCommand(null, (unused) =>
            {
                try
                {
                    // Local settings are stored even when the service configuration never loaded.
                    UserSettings.SetAnalysisOutputAttributeSuggestion(this.SuggestedPIPointName, this.CreatePiPoint);
                
                    // Null Items means loading failed or hasn't finished, so there is no
                    // configuration to send.
                    if(Items != null)
                    {
                        _client.UpdateServiceConfiguration(_serviceConfiguration);
                        _client.UpdateGlobalConfiguration();
                    }
                }
                catch (Exception e)
                {
                    OSIsoft.AN.UI.ANDrawingHelper.DisplayErrorMessage(null, "Error", null, e);
                }
            });
        }

        public ICommand SaveCommand { get; private set; }
        public IEnumerable<ANReflectionPropertyViewModel> Items
        {
            get
            {
                return this._items;
            }

            set
            {
                this._items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public string StringToShow
        {
            get
            {
                return this._stringToShow;
            }

            set
            {
                this._stringToShow = value;
                OnPropertyChanged(nameof(this.StringToShow));
            }
        }
        
        public bool CreatePiPoint { get; set; }

        public string SuggestedPIPointName { get; set; }
        
        private IEnumerable<ANReflectionPropertyViewModel> GetDataFromReflection(object dataContract)
        {
            // Only public instance properties are read.
            PropertyInfo[] properties = dataContract.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.SetProperty);
            List<ANReflectionPropertyViewModel> items = new List<ANReflectionPropertyViewModel>();

            foreach (var p in properties)
            {
                var browsable = p.GetCustomAttribute(typeof(System.ComponentModel.BrowsableAttribute)) as BrowsableAttribute;
                // Properties marked not browsable are hidden; unmarked ones are shown.
                if (browsable != null && !browsable.Browsable)
                {
                    continue;
                }
                if (p.PropertyType == typeof(ExtensionDataObject))
                {
                    continue;
                }

                object value = p.GetValue(dataContract);

                // Nested data contracts are flattened into their own properties instead of shown
                // as one item.
                if (TryGetData(value, out IEnumerable<ANReflectionPropertyViewModel> data))
                {
                    items.AddRange(data);
                }
                else
                {
                    // The item gets the property and the object that owns it.
                    items.Add(new ANReflectionPropertyViewModel(p, dataContract));
                }
            }

            // Clears the loading or error text once items exist; recursion clears it again for
            // each nested contract.
            this.StringToShow = null;
            // Sorts with the items' own default comparison, which runs at every recursion level
            // and again over the merged list.
            items.Sort();
            
            return items;
        }
        
        private bool TryGetData(object value, out IEnumerable<ANReflectionPropertyViewModel> data)
        {
            if (value == null)
            {
                data = null;
                return false;
            }

            // Only objects whose type carries DataContractAttribute are expanded; null and plain
            // values stay single items.
            if (value.GetType().IsDefined(typeof(DataContractAttribute)))
            {
                data = GetDataFromReflection(value);
                return true;
            }

            data = null;
            return false;
        }

        private async void Load()
        {
            // Reflection and the service call run on a worker thread, and the assignment to Items
            // happens after the await on the context that called Load.
            this.Items = await Task.Run(() =>
            {
                this.StringToShow = LocalizedResources.N_Loading;
                return GetServiceConfigurationItems();
            });
        }

        private IEnumerable<ANReflectionPropertyViewModel> GetServiceConfigurationItems()
        {
            try
            {
                this._serviceConfiguration = _client.GetServiceConfiguration();
                return new ANObservableCollection<ANReflectionPropertyViewModel>(this.GetDataFromReflection(this._serviceConfiguration), false, false);
            }
            catch (Exception exception)
            {
                // The error text replaces the loading text and null is returned, so Items stays
                // null and Save skips the service update.
                this.StringToShow = exception.Message;
            }

            return null;
        }
    }
}
