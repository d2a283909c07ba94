namespace Syncfusion.Maui.Kanban
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Process the itemssource of the kanban and creates the kanban records.
    /// </summary>
    internal class KanbanDataManager
    {
        #region Fields

        /// <summary>
        /// Records form a tree: one SwimlaneRecord per lane, each holding one ColumnRecord per
        /// column key, each holding card models in items-source order.
        /// </summary>
        private IEnumerable itemsSource;

        private KanbanRecords records = new KanbanRecords();

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the swimlane key.
        /// </summary>
        public string SwimlaneKey { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the column key.
        /// </summary>
        public string ColumnKey { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the items source for kanban based on which the records are created.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get
            {
                return itemsSource;
            }

            set
            {
                itemsSource = value;
            }
        }

        /// <summary>
        /// Gets the kanban records generated.
        /// </summary>
        public KanbanRecords Records
        {
            get
            {
                return records;
            }
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Creates the kanban records from itemssource.
        /// </summary>
        internal void CreateRecords()
        {
            // This swaps in a new Records instance instead of refilling the old one, so anything
            // still holding the previous collection sees none of the new records.
            this.records = this.GenerateKanbanRecords();
        }

        /// <summary>
        /// Gets the value from item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="key">The key.</param>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(KanbanModel))]
        internal object GetValueFromItem(object item, string key)
        {
            // The property is looked up by name through reflection. The result is null when the
            // item has no such property or its value is null, and the item itself must not be
            // null. The DynamicDependency attribute keeps KanbanModel's public properties for this
            // lookup when trimming.
            var propertyValue = KanbanHelper.GetPropertyInfo(item.GetType(), key);
            return propertyValue != null ? propertyValue.GetValue(item, null) ?? null : null;
        }

        /// <summary>
        /// Disposes the kanban data manager object.
        /// </summary>
        internal void Dispose()
        {
            // Clear the items without destroying the records collection.
            if (this.Records != null)
            {
                this.Records.Clear();
            }

            // Detach the ItemsSource reference to allow GC to collect it.
            if (this.ItemsSource != null)
            {
                this.ItemsSource = null;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Generates Kanban records and adds column and card record based on it.
        /// </summary>
        private KanbanRecords GenerateKanbanRecords()
        {
            records = new KanbanRecords();
            if (this.ItemsSource == null || this.ColumnKey == null)
            {
                return records;
            }

            // A non-empty SwimlaneKey groups items into one lane per distinct value. Otherwise
            // every item goes into a single lane keyed by the empty string.
            if (!string.IsNullOrEmpty(this.SwimlaneKey))
            {
                // Column keys kept in the order first seen across all lanes, compared with Equals.
                List<object> columns = new List<object>();
                foreach (var item in this.ItemsSource)
                {
                    var swimlaneKey = this.GetValueFromItem(item, this.SwimlaneKey);
                    var columnKey = this.GetValueFromItem(item, this.ColumnKey);
                    // An item lacking either value is dropped rather than placed in a default lane
                    // or column.
                    if (swimlaneKey == null)
                    {
                        continue;
                    }

                    if (columnKey == null)
                    {
                        continue;
                    }

                    if (!columns.Contains(columnKey))
                    {
                        columns.Add(columnKey);
                    }

                    // Lane keys compare with Equals, so two separately boxed ints of 3 land in the
                    // same lane.
                    if (!this.CheckKeyAvailable(swimlaneKey, records))
                    {
                        SwimlaneRecord swimlaneRecord = new SwimlaneRecord()
                        {
                            Key = swimlaneKey,
                        };

                        this.AddColumns(item, swimlaneRecord, columnKey);
                        records.Add(swimlaneRecord);
                    }
                    else
                    {
                        // GetRecord is reached only after CheckKeyAvailable found a match with the
                        // same Equals test, so its First call cannot fail.
                        if (this.GetRecord(swimlaneKey, records) is SwimlaneRecord swimlaneRecord)
                        {
                            this.AddColumns(item, swimlaneRecord, columnKey);
                        }
                    }
                }

                if (records != null)
                {
                    foreach (SwimlaneRecord swimlaneRecord in records)
                    {
                        if (swimlaneRecord.ColumnRecords != null)
                        {
                            // Every lane gets an empty column for each column key it lacks, so all
                            // lanes share one set of columns. Missing columns are appended at the
                            // end, so the order can differ between lanes. With columns Open then
                            // Done, a lane whose only item is Done ends up Done, Open.
                            var missingItemCollection = (columns).Except(swimlaneRecord.ColumnRecords.Select(i => i.Key).ToList());
                            foreach (var key in missingItemCollection)
                            {
                                swimlaneRecord.ColumnRecords.Add(new ColumnRecord() { Key = key });
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in this.ItemsSource)
                {
                    // The single lane is added only once an item with a column value turns up. If
                    // no item has one, the result has no lanes at all.
                    if (records.Count == 0)
                    {
                        SwimlaneRecord swimlaneRecord = new SwimlaneRecord()
                        {
                            Key = string.Empty,
                        };

                        var columnKey = this.GetValueFromItem(item, this.ColumnKey);
                        if (columnKey != null)
                        {
                            this.AddColumns(item, swimlaneRecord, columnKey);
                            records.Add(swimlaneRecord);
                        }
                    }
                    else
                    {
                        var firstRecord = records.First();
                        var columnKey = this.GetValueFromItem(item, this.ColumnKey);
                        if (columnKey != null)
                        {
                            this.AddColumns(item, firstRecord, columnKey);
                        }
                    }
                }
            }

            return records;
        }

        /// <summary>
        /// Gets matching record from kanban records.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="collection">The collection.</param>
        private KanbanRecord GetRecord(object key, IEnumerable<KanbanRecord> collection)
        {
            // First throws when nothing matches, so callers check with CheckKeyAvailable
            // beforehand.
            return collection.Where(eachItem => eachItem.Key != null && eachItem.Key.Equals(key)).First();
        }

        /// <summary>
        /// Adds columns to the swimlanes. If columns already present adds card to its corresponding column.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="swimlaneRecord">The swimlane record.</param>
        /// <param name="columnKeyValue">The column key value.</param>
        private void AddColumns(object item, SwimlaneRecord swimlaneRecord, object columnKeyValue)
        {
            // ColumnRecords is settable and may have been set to null.
            if (swimlaneRecord.ColumnRecords == null)
            {
                swimlaneRecord.ColumnRecords = new ObservableCollection<ColumnRecord>();
            }

            if (!this.CheckKeyAvailable(columnKeyValue, swimlaneRecord.ColumnRecords))
            {
                // A new column gets its key from its first card in AddCards and joins the lane
                // only after that, so a lane never holds a keyless column.
                ColumnRecord columnRecord = new ColumnRecord();
                this.AddCards(item, columnKeyValue, columnRecord);
                swimlaneRecord.ColumnRecords.Add(columnRecord);
            }
            else
            {
                if (this.GetRecord(columnKeyValue, swimlaneRecord.ColumnRecords) is ColumnRecord columnRecord)
                {
                    this.AddCards(item, columnKeyValue, columnRecord);
                }
            }
        }

        /// <summary>
        /// Adds the cards to the corresponding column record.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="columnKeyValue">The column key value.</param>
        /// <param name="columnRecord">The column record.</param>
        private void AddCards(object item, object columnKeyValue, ColumnRecord columnRecord)
        {
            columnRecord.Key = columnKeyValue;
            // ColumnRecord starts with a collection, but its setter accepts null.
            columnRecord.CardCollection ??= new ObservableCollection<object>();
            var model = KanbanHelper.GetActualKanbanModel(item);
            columnRecord.CardCollection.Add(model);
        }
        #endregion

        /// <summary>
        /// Check for the available key in a collection
        /// </summary>
        private bool CheckKeyAvailable(object key, IEnumerable<KanbanRecord> collection)
        {
            // A null key never matches, and records whose own key is null are skipped. Each call
            // scans the whole collection.
            if (key == null)
            {
                return false;
            }

            foreach (KanbanRecord kanbanRecord in collection)
            {
                if (kanbanRecord.Key != null)
                {
                    if (kanbanRecord.Key.Equals(key))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    #region Records
    /// <summary>
    /// Base for lane and column records. Key raises no change notification; only
    /// ColumnRecord.CardCollection does.
    /// </summary>
    internal abstract class KanbanRecord : INotifyPropertyChanged
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public object Key { get; set; }

        #endregion
    }

    /// <summary>
    /// Swimlane record has column records.
    /// </summary>
    /// <seealso cref="KanbanRecord" />
    internal class SwimlaneRecord : KanbanRecord
    {
        #region Properties

        /// <summary>
        /// Gets or sets the column records.
        /// </summary>
        public ObservableCollection<ColumnRecord> ColumnRecords { get; set; } = new ObservableCollection<ColumnRecord>();

        /// <summary>
        /// Column lookup by Equals on the key. Returns null, not an exception, when no column
        /// matches or ColumnRecords is null.
        /// </summary>
        public ColumnRecord this[object key]
        {
            get
            {
                return this.ColumnRecords?.Where(item => item?.Key != null && item.Key.Equals(key)).FirstOrDefault();
            }
        }
        #endregion
    }

    /// <summary>
    /// Column record has card records.
    /// </summary>
    /// <seealso cref="KanbanRecord" />
    internal class ColumnRecord : KanbanRecord
    {
        #region Properties

        /// <summary>
        /// Gets or sets the card collection.
        /// </summary>
        public ObservableCollection<object> CardCollection
        {
            get
            {
                return this.cardCollection;
            }

            set
            {
                this.cardCollection = value;
                // Raised on every set, even when the same collection is assigned again, so
                // bindings always read the collection afresh.
                this.OnPropertyChanged("CardCollection");
            }
        }

        private ObservableCollection<object> cardCollection = new ObservableCollection<object>();
        #endregion
    }

    /// <summary>
    /// Class for Kanban Records.
    /// </summary>
    /// <seealso cref="System.Collections.ObjectModel.ObservableCollection{SwimlaneRecord}" />
    internal class KanbanRecords : ObservableCollection<SwimlaneRecord>
    {
        /// <summary>
        /// Gets the swimlane record for the key.
        /// </summary>
        /// <param name="key">The key.</param>
        public SwimlaneRecord this[object key]
        {
            // An int argument binds to the inherited positional indexer, not this one, so
            // records[0] is the first lane. To look up a lane by an int key, pass the key as
            // object. Returns null when no lane matches.
            get
            {
                return this.Where(item => item?.Key != null && item.Key.Equals(key)).FirstOrDefault();
            }
        }
    }
    #endregion
}
