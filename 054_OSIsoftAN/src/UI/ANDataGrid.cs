using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OSIsoft.AN.UI
{
    internal class ANDataGrid : DataGrid
    {
        #region Static Fields 

        /// <summary>
        /// Separators for parsing the view's existing "name direction,name direction" sort string.
        /// </summary>
        private static readonly char[] Comma = { ',' };
        private static readonly char[] Space = { ' ' };
        /// <summary>
        /// One converter instance is shared by every formatted column; it keeps no state.
        /// </summary>
        private static readonly FormatConverter FormatConverter = new FormatConverter();

        #endregion

        #region Constructors and Destructors 

        public ANDataGrid()
        {
            // Copying to the clipboard includes the column headers with the cell text.
            ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            EnableRowVirtualization = true;
            EnableColumnVirtualization = true;
            VirtualizingPanel.SetVirtualizationMode(this, VirtualizationMode.Standard);
            VirtualizingPanel.SetIsVirtualizing(this, true);
        }

        #endregion

        #region Public Events and Properties 

        public IReadOnlyDictionary<string, ANColumnInfo> ColumnInfos
        {
            get { return (IReadOnlyDictionary<string, ANColumnInfo>) GetValue(ColumnInfosProperty); }
            set { SetValue(ColumnInfosProperty, value); }
        }

        /// <summary>
        /// The change callback regenerates the columns, so new metadata also applies to columns
        /// that already exist.
        /// </summary>
        public static readonly DependencyProperty ColumnInfosProperty = DependencyProperty.Register("ColumnInfos", typeof(IReadOnlyDictionary<string, ANColumnInfo>), typeof(ANDataGrid), new PropertyMetadata(OnColumnInfosChanged));

        /// <summary>
        /// Only used for matched columns that are not special; when it is null, every matched
        /// column falls back to the formatted text binding.
        /// </summary>
        public DataTemplate ColumnDataTemplate
        {
            get { return (DataTemplate) GetValue(ColumnDataTemplateProperty); }
            set { SetValue(ColumnDataTemplateProperty, value); }
        }
        public static readonly DependencyProperty ColumnDataTemplateProperty = DependencyProperty.Register("ColumnDataTemplate", typeof(DataTemplate), typeof(ANDataGrid));

        #endregion

        #region Methods 

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            if (e == null)
                return;

            var column = e.Column as DataGridBoundColumn;

            if (column == null)
                return;

            ANColumnInfo info;

            if (ColumnInfos != null && ColumnInfos.TryGetValue(e.PropertyName, out info))
            {
                if (info.IsSpecial || ColumnDataTemplate == null)
                {
                    // The format binding comes first and the original value binding second,
                    // matching FormatConverter, which reads values[0] as the format and values[1]
                    // as the value.
                    column.Binding = new MultiBinding
                    {
                        Converter = FormatConverter,
                        Bindings =
                        {
                            new Binding { Source = info, Path = new PropertyPath("CustomFormat") },
                            column.Binding
                        }
                    };

                    column.Header = info.DisplayName;
                }
                else
                {
                    // Goes through the row view's Row indexer; for property "Temp" the path is
                    // "Row[Temp]".
                    var binding = new Binding($"Row[{e.PropertyName}]");

                    // Sorting is turned off for template columns, so clicking their headers never
                    // reaches OnSorting.
                    var callCol = new CustomDataGridTemplateColumn
                    {
                        Header = info.DisplayName,
                        Binding = binding,
                        Template = ColumnDataTemplate,
                        CanUserSort = false,
                        SortMemberPath = e.PropertyName
                    };

                    // Replacing e.Column makes the grid add the template column in place of the
                    // generated one.
                    e.Column = callCol;
                }
            }

            // The base call raises the AutoGeneratingColumn event, so outside handlers still see,
            // and can cancel or change, the column chosen here.
            base.OnAutoGeneratingColumn(e);
        }

        protected override void OnSorting(DataGridSortingEventArgs e)
        {
            if (e == null)
                return;

            DataView itemSource;
            // Only DataView sources are sorted here; any other source uses the default DataGrid
            // sorting.
            if ((itemSource = ItemsSource as DataView) != null)
            {
                var shiftDown = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

                string orderDirection;

                // The grid column's position is used as the table column index, so this relies on
                // the grid columns staying in the table's column order.
                var columnIdx = Columns.IndexOf(e.Column);
                var columnName = itemSource.Table.Columns[columnIdx].ColumnName;

                // Toggles direction: Ascending becomes DESC, and Descending or an unsorted (null)
                // column becomes ASC, so the first click always sorts ascending.
                if (e.Column.SortDirection == ListSortDirection.Ascending)
                {
                    e.Column.SortDirection = ListSortDirection.Descending;
                    orderDirection = "DESC";
                }
                else
                {
                    e.Column.SortDirection = ListSortDirection.Ascending;
                    orderDirection = "ASC";
                }

                string newSortExpression;

                // A plain click replaces the whole sort with this one column.
                if (!shiftDown)
                {
                    newSortExpression = columnName + " " + orderDirection;
                }
                else
                {
                    // Example: Sort "A ASC,B DESC" and Shift-click on B, whose direction becomes
                    // ascending, gives "A ASC,B ASC"; Shift-click on a new column C gives "A ASC,B
                    // DESC,C ASC".
                    var orderParams = itemSource.Sort.Split(Comma, StringSplitOptions.RemoveEmptyEntries);
                    var found = false;
                    var newOrderParams = new List<string>();

                    foreach (var orderParam in orderParams)
                    {
                        // Splits into at most two parts, name and direction, so every existing
                        // entry is expected to carry a direction after a space.
                        var orderParams2 = orderParam.Split(Space, 2);
                        string newOrderDirection;

                        if (columnName == orderParams2[0])
                        {
                            newOrderDirection = orderDirection;
                            found = true;
                        }
                        else
                        {
                            newOrderDirection = orderParams2[1];
                        }

                        newOrderParams.Add(orderParams2[0] + " " + newOrderDirection);
                    }

                    if (!found)
                        newOrderParams.Add(columnName + " " + orderDirection);

                    newSortExpression = string.Join(",", newOrderParams);
                }

                // The sort is applied to the view directly. base.OnSorting is not called, as it
                // clears Handled and then applies its default sort on top of this one.
                itemSource.Sort = newSortExpression;
                e.Handled = true;
                return;
            }

            base.OnSorting(e);
        }

        /// <summary>
        /// Switching AutoGenerateColumns off and back on makes the grid rebuild its columns, which
        /// runs OnAutoGeneratingColumn again with the new metadata. Grids that do not auto-generate
        /// are left alone.
        /// </summary>
        private static void OnColumnInfosChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var anDataGrid = d as ANDataGrid;

            if (anDataGrid == null)
                return;

            if (anDataGrid.AutoGenerateColumns)
            {
                anDataGrid.AutoGenerateColumns = false;
                anDataGrid.AutoGenerateColumns = true;
            }
        }

        #endregion

        #region CustomDataGridTemplateColumn Class

        /// <summary>
        /// A bound column whose cells show their value through a DataTemplate rather than a text
        /// block.
        /// </summary>
        public class CustomDataGridTemplateColumn : DataGridBoundColumn
        {
            #region Public Events and Properties 

            public DataTemplate Template { get; set; }

            #endregion

            #region Methods 

            protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
            {
                // Copies the path of the column's binding, which must be a plain Binding as set in
                // OnAutoGeneratingColumn, and sets the row item as its source explicitly, so the
                // template gets the cell value as its content.
                var binding = new Binding(((Binding) Binding).Path.Path) {Source = dataItem};

                var presenter = new ContentControl {ContentTemplate = Template};

                presenter.SetBinding(ContentControl.ContentProperty, binding);

                return presenter;
            }

            /// <summary>
            /// Editing shows the same templated element, so cells look the same in edit mode.
            /// </summary>
            protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
            {
                return GenerateElement(cell, dataItem);
            }

            #endregion
        }

        #endregion
    }
}
