using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// Interaction logic for MessageLogs.xaml
    /// </summary>
    public partial class MessageLogs : UserControl
    {
        private readonly MessageLog mainMessageLog = new MessageLog();

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageLogs"/> class.
        /// </summary>
        public MessageLogs()
        {
            InitializeComponent();

            // NaN means automatic size, so the log stretches to fill its grid cell.
            this.mainMessageLog.Height = double.NaN;
            this.mainMessageLog.Width = double.NaN;
            this.mainMessageLog.Margin = new Thickness(6, 0, 6, 0);

            // main message log is in first column
            this.mainGrid.Children.Add(this.mainMessageLog);
        }

        /// <summary>
        /// Compares the logs.
        /// </summary>
        /// <param name="messageLogs">Collections of messages to build message log(s) from.</param>
        public void CompareLogs(params ObservableCollection<MessageEntry>[] messageLogs)
        {
            // A null or empty call leaves the grid and the main log untouched.
            if (messageLogs == null || messageLogs.Length == 0)
            {
                // a user has called this function with no messages collection!
                return;
            }

            // determine how many columns will be required and 
            // display main message log
            int count = messageLogs.GetUpperBound(0);
            count++;
            // The first collection always goes to the main log, even when there is nothing to
            // compare.
            this.mainMessageLog.DisplayMessages(messageLogs[0]);

            // drop columns and comparison logs from any earlier comparison
            this.mainGrid.ColumnDefinitions.Clear();
            for (int i = this.mainGrid.Children.Count - 1; i >= 0; i--)
            {
                var oldLog = this.mainGrid.Children[i] as MessageLog;
                if (oldLog != null && oldLog != this.mainMessageLog)
                {
                    this.mainGrid.Children.RemoveAt(i);
                }
            }

            if (count <= 1)
            {
                // only one messages collection, nothing to compare with
                return;
            }

            ColumnDefinition columnDefinitionM = new ColumnDefinition();

            // each additional message log will have the equal relative width
            // as such, just use star to provide each equal width
            var starWidth = 1.0;
            columnDefinitionM.Width = new GridLength(starWidth, GridUnitType.Star);

            // add the main message log definition
            this.mainGrid.ColumnDefinitions.Add(columnDefinitionM);

            // create column definitions for each of the additional message logs
            for (int index = 1; index < count; index++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition()
                {
                    Width = new GridLength(starWidth, GridUnitType.Star)
                };
                this.mainGrid.ColumnDefinitions.Add(columnDefinition);
            }

            // The main log stays in column 0, on the left of the comparison logs.
            Grid.SetColumn(this.mainMessageLog, 0);

            for (int index = 1; index < count; index++)
            {
                MessageLog messageLog = new MessageLog()
                {
                    Height = double.NaN,
                    Width = double.NaN,
                    Margin = new Thickness(6, 0, 6, 0),
                };

                // display alert message log(s) in separate column
                this.mainGrid.Children.Add(messageLog);
                messageLog.DisplayMessages(messageLogs[index]);
                // Collection N is shown in column N, matching the column definitions added above.
                Grid.SetColumn(messageLog, index);
            }
        }
    }
}
