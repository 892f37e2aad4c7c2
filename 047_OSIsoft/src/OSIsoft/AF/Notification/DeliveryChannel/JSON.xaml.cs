/*
 * Backs a sample JSON view: it builds one fixed SampleRequest with Id 42 and two items, serializes
 * it to indented JSON, and flattens the same values into path/value rows for a grid. All three are
 * built lazily on first read and then cached per instance, and SampleJSON and Items both read
 * SampleRequest, so they show the same data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// Interaction logic for JSON.xaml
    /// </summary>
    public partial class JSONExample
    {
        private string _sampleJSON;
        private SampleRequest _sampleRequest;
        private List<MockJSONDataGridItem> _items;

        public JSONExample()
        {
            InitializeComponent();
        }

        public string SampleJSON
        {
            get
            {
                if (String.IsNullOrEmpty(_sampleJSON))
                {
                    // Cached after the first read; serialization runs again only while the cached
                    // text is null or empty.
                    _sampleJSON = JsonConvert.SerializeObject(SampleRequest, Formatting.Indented);
                }

                return _sampleJSON;
            }
        }

        public List<MockJSONDataGridItem> Items
        {
            get
            {
                if (_items == null)
                {
                    // Rows use JSON paths like "Items[1].Name"; indexes 0 and 1 require
                    // SampleRequest to hold at least two items, and the Id row is a literal "42"
                    // matching the Id set below rather than read from it.
                    _items = new List<MockJSONDataGridItem>();
                    _items.Add(new MockJSONDataGridItem("Id", "42"));
                    _items.Add(new MockJSONDataGridItem("Items[0].Name", SampleRequest.Items[0].Name));
                    _items.Add(new MockJSONDataGridItem("Items[0].Description", SampleRequest.Items[0].Description));
                    _items.Add(new MockJSONDataGridItem("Items[1].Name", SampleRequest.Items[1].Name));
                    _items.Add(new MockJSONDataGridItem("Items[1].Description", SampleRequest.Items[1].Description));
                }

                return _items;

            }
        }

        internal SampleRequest SampleRequest
        {
            get
            {
                if (_sampleRequest == null)
                {
                    _sampleRequest = new SampleRequest()
                    {
                        Id = 42,
                        Items = new Item[]
                            {
                                new Item()
                                {
                                    Name = "Item1",
                                    Description = "First Item"
                                },
                                new Item()
                                {
                                    Name = "Item2",
                                    Description = "Second Item"
                                }
                            }
                    };
                }

                return _sampleRequest;
            }
        }
    }

    /// <summary>
    /// One grid row: a JSON path and its value as text, both optional and settable.
    /// </summary>
    public class MockJSONDataGridItem
    {
        public MockJSONDataGridItem(string path = null, string value = null)
        {
            Path = path;
            Value = value;
        }
        public string Path { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Shape serialized into SampleJSON; Newtonsoft writes its public properties Id and Items.
    /// </summary>
    internal class SampleRequest
    {
        public int Id { get; set; }
        public Item[] Items { get; set; }

    }

    internal class Item
    {
        public string Name { get; set; }
        public string Description { get; set; }

    }
}
