/*
 * Turns data of several shapes into one uniform, record-by-record enumeration, and flattens object
 * graphs into related tables. LlDataSource sorts its input into an ADO.NET view, a data reader or
 * a plain enumerable. LlDataSourceEnumerator walks that input and wraps each element in an
 * LlDataRecord. Enumerating a record yields LlDataItem name/value pairs. A record built on a
 * DataRow or DataRowView can also reach its parent and child rows through DataRelations.
 * GenericListHelper uses reflection to copy objects into a DataSet, with one table per member
 * path, linked by generated __LL__ID and __LL__LinkID columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
namespace evrilix.ListLabel12 {
    /// <summary>
    /// Holds one normalized source plus flags, which LlDataSourceEnumerator reads when it is built.
    /// The four ADO.NET container kinds set both _IsDataView and _IsEnumerable. A data reader sets
    /// only _IsDataReader. Lists and other enumerables set only _IsEnumerable.
    /// </summary>
    internal class LlDataSource : IEnumerable {
        
        /// <summary>
        /// After Init this holds one of three things: a DataView for DataSet, DataTable, DataView
        /// or DataViewManager input; the list from IListSource.GetList; or the input object itself.
        /// </summary>
        internal object _Source;
        
        /// <summary>
        /// When set, the enumerator also keeps _Source as a DataView so that GetCurrentRow can
        /// return the underlying DataRow.
        /// </summary>
        internal bool _IsDataView;
        
        /// <summary>
        /// When set, rows are fetched with IDataReader.Read rather than through an IEnumerator.
        /// </summary>
        internal bool _IsDataReader;
        
        internal bool _IsEnumerable;
        
        /// <summary>
        /// A null member makes a DataSet or DataViewManager fall back to its first table.
        /// </summary>
        public LlDataSource(object source) {
            this.Init(source, null);
        }
        
        public LlDataSource(object source, string member) {
            this.Init(source, member);
        }
        
        /// <summary>
        /// The order of the type tests matters. DataSet and DataTable implement IListSource, and
        /// DataView implements IList. Testing them first routes them to a DataView instead of the
        /// generic list branches. For example, a DataTable becomes its DefaultView, not the result
        /// of GetList.
        /// </summary>
        public void Init(object source, string member) {
            if ((source is System.Data.DataSet)) {
                this._IsDataView = true;
                this._IsEnumerable = true;
                System.Data.DataSet sourceDataSet = ((System.Data.DataSet)(source));
                // The DataTableCollection name indexer returns null for an unknown name, so an
                // unknown member falls back to Tables[0]. A DataSet with no tables throws at index
                // 0.
                if (((member != null) 
                            && (sourceDataSet.Tables[member] != null))) {
                    _Source = sourceDataSet.Tables[member].DefaultView;
                }
                else {
                    _Source = sourceDataSet.Tables[0].DefaultView;
                }
            }
            else {
                if ((source is System.Data.DataTable)) {
                    this._IsDataView = true;
                    this._IsEnumerable = true;
                    // DefaultView is the single view shared by the table, so any sort or filter
                    // already set on it shapes what is enumerated here.
                    _Source = ((System.Data.DataTable)(source)).DefaultView;
                }
                else {
                    if ((source is System.Data.DataView)) {
                        this._IsDataView = true;
                        this._IsEnumerable = true;
                        _Source = source;
                    }
                    else {
                        if ((source is DataViewManager)) {
                            this._IsDataView = true;
                            this._IsEnumerable = true;
                            DataViewManager dataViewManager = ((DataViewManager)(source));
                            if (((member != null) 
                                        && (dataViewManager.DataSet.Tables[member] != null))) {
                                // CreateDataView builds a new view per Init call, using the
                                // manager's settings for that table. It does not reuse the table's
                                // DefaultView.
                                _Source = dataViewManager.CreateDataView(dataViewManager.DataSet.Tables[member]);
                            }
                            else {
                                _Source = dataViewManager.CreateDataView(dataViewManager.DataSet.Tables[0]);
                            }
                        }
                        else {
                            // This test comes before the IEnumerable test, so a reader that also
                            // implements IEnumerable is still read with Read, and _IsEnumerable
                            // stays false.
                            if ((source is System.Data.IDataReader)) {
                                this._IsDataReader = true;
                                _Source = source;
                            }
                            else {
                                if ((source is System.ComponentModel.IListSource)) {
                                    this._IsEnumerable = true;
                                    _Source = ((System.ComponentModel.IListSource)(source)).GetList();
                                }
                                else {
                                    // The IList and IEnumerable branches act the same; both keep
                                    // the object as it is.
                                    if ((source is IList)) {
                                        this._IsEnumerable = true;
                                        _Source = source;
                                    }
                                    else {
                                        if ((source is IEnumerable)) {
                                            this._IsEnumerable = true;
                                            _Source = source;
                                        }
                                        else {
                                            // A null source also ends here, because every is-test
                                            // above is false for null.
                                            throw new ArgumentException("No valid DataSource; object must be enumerabable");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        #region IEnumerable Members
        
        /// <summary>
        /// Each call builds a fresh enumerator over the same _Source. A data reader is
        /// forward-only, so a second enumeration carries on from where the reader stands rather
        /// than starting over.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return new LlDataSourceEnumerator(this);
        }
        #endregion
    }
    
    /// <summary>
    /// Yields one LlDataRecord per element. It uses the source's own IEnumerator for enumerable
    /// input, or IDataReader.Read for reader input. GetCurrentRow also exposes the current position
    /// as a DataRow.
    /// </summary>
    internal class LlDataSourceEnumerator : IEnumerator {
        
        private object _Source;
        
        private IEnumerator _Enumerator;
        
        private System.Data.IDataReader _DataReader;
        
        /// <summary>
        /// Set only for view-based sources. For those, _Enumerator is set too, and it yields
        /// DataRowView objects.
        /// </summary>
        private System.Data.DataView _dv;
        
        /// <summary>
        /// A detached scratch row whose columns mirror the reader's schema. The same instance is
        /// refilled for every reader row.
        /// </summary>
        private System.Data.DataRow _dr;
        
        /// <summary>
        /// Reads the flags that LlDataSource.Init set, so the source must be initialized before
        /// enumeration.
        /// </summary>
        public LlDataSourceEnumerator(LlDataSource parent) {
            _Source = parent._Source;
            if ((parent._IsEnumerable == true)) {
                _Enumerator = ((IEnumerable)(_Source)).GetEnumerator();
            }
            if ((parent._IsDataReader == true)) {
                _DataReader = (_Source as System.Data.IDataReader);
                // Each schema-table row describes one result column through its ColumnName and
                // DataType entries. A repeated name gets the current column count appended. For
                // example, fields Id, Name, Id become columns Id, Name, Id2, because two columns
                // exist when the third is added.
                System.Data.DataTable datatable = _DataReader.GetSchemaTable();
                System.Data.DataTable t = new System.Data.DataTable();
                if ((datatable != null)) {
                    foreach (System.Data.DataRow row in datatable.Rows) {
                        System.Data.DataColumn col = new System.Data.DataColumn((t.Columns.Contains((string)(row["ColumnName"])) ? ((string)(row["ColumnName"])) + t.Columns.Count : ((string)(row["ColumnName"]))), ((Type)(row["DataType"])));
                        t.Columns.Add(col);
                    }
                    // The row is created from the table but never added to it. If the reader
                    // returns no schema table, _dr stays null, and GetCurrentRow then returns null
                    // for this reader.
                    _dr = t.NewRow();
                }
            }
            else {
                if ((parent._IsDataView == true)) {
                    _dv = (_Source as System.Data.DataView);
                }
            }
        }
        
        /// <summary>
        /// Builds a new LlDataRecord on every access. For a reader, the record wraps the reader
        /// itself. Its values are read when the record is enumerated, so they reflect whatever row
        /// the reader is on at that moment.
        /// </summary>
        public object Current {
            get {
                if ((_Enumerator != null)) {
                    return new LlDataRecord(_Enumerator.Current);
                }
                if ((_DataReader != null)) {
                    return new LlDataRecord(_DataReader);
                }
                return null;
            }
        }
        
        /// <summary>
        /// For readers, copies the current field values by position into the shared _dr and returns
        /// that same instance each time. A caller that keeps a row past the next MoveNext must copy
        /// it. For views, returns the DataRow behind the current DataRowView. For plain
        /// enumerables, returns null.
        /// </summary>
        public System.Data.DataRow GetCurrentRow(bool isDesignMode) {
            System.Data.DataRow dr = null;
            if (((_DataReader != null) 
                        && (_dr != null))) {
                dr = _dr;
                bool isEmptyReader = false;
                // Only OleDb and SqlClient readers are checked for HasRows. Any other reader type
                // counts as not empty here.
                if (isDesignMode) {
                    if (((_Source is System.Data.OleDb.OleDbDataReader) 
                                && (_Source as System.Data.OleDb.OleDbDataReader).HasRows == false)) {
                        isEmptyReader = true;
                    }
                    if (((_Source is System.Data.SqlClient.SqlDataReader) 
                                && (_Source as System.Data.SqlClient.SqlDataReader).HasRows == false)) {
                        isEmptyReader = true;
                    }
                }
                // Values are copied unless this is design mode and the reader is empty. In that
                // one case, _dr is returned with whatever it held before, so the caller still gets
                // the column layout.
                if ((isEmptyReader == false) 
                            || (isDesignMode == false)) {
                    for (int i = 0; i < _DataReader.FieldCount; i++) {
                        // Relies on _dr's columns having been built in the reader's schema order,
                        // so index i lines up with field i.
                        dr[i] = _DataReader.GetValue(i);
                    }
                }
            }
            else {
                if ((_dv != null)) {
                    // In design mode, an empty view yields a detached blank row, so its columns
                    // can still be inspected. In every other case, the row comes from the
                    // enumerator's current DataRowView.
                    if (((_dv.Count != 0) 
                                || (isDesignMode == false))) {
                        dr = (_Enumerator.Current as System.Data.DataRowView).Row;
                    }
                    else {
                        // NewRow creates the row with the table's schema but does not add it to
                        // the table.
                        dr = _dv.Table.NewRow();
                    }
                }
            }
            return dr;
        }
        
        public bool MoveNext() {
            if ((_Enumerator != null)) {
                return _Enumerator.MoveNext();
            }
            if ((_DataReader != null)) {
                return _DataReader.Read();
            }
            return false;
        }
        
        /// <summary>
        /// Rewinding is not possible. Call GetEnumerator on the LlDataSource again instead, which
        /// still cannot rewind a reader.
        /// </summary>
        public void Reset() {
            throw new NotSupportedException("Reset ist not supported...");
        }
    }
    
    /// <summary>
    /// Wraps one element: a DataRow, a DataRowView, an IDataReader at its current row, or any other
    /// object. Enumerating the record yields its values as name/value items.
    /// </summary>
    internal class LlDataRecord : IEnumerable {
        
        internal object _Record;
        
        /// <summary>
        /// Filled lazily by Prefix and cached, since _Record never changes after construction.
        /// </summary>
        internal string _Prefix;
        
        public LlDataRecord(object record) {
            _Record = record;
        }
        
        public IEnumerator GetEnumerator() {
            return new LlDataRecordEnumerator(this);
        }
        
        /// <summary>
        /// Returns the owning table name plus a dot for row-based records; for a row of table
        /// Orders this is "Orders.". For readers and plain objects it is an empty string.
        /// </summary>
        public string Prefix {
            get {
                if ((_Prefix == null)) {
                    System.Data.DataRow row = (_Record as System.Data.DataRow);
                    if (((row == null) 
                                && (_Record is System.Data.DataRowView))) {
                        row = (_Record as System.Data.DataRowView).Row;
                    }
                    if ((row != null)) {
                        _Prefix = (row.Table.TableName + ".");
                    }
                    else {
                        _Prefix = String.Empty;
                    }
                }
                return _Prefix;
            }
        }
        
        /// <summary>
        /// Gathers the parent rows over all parent relations of the row's table into one ArrayList.
        /// They appear in relation order, with nothing to mark which relation each came from. The
        /// list is wrapped through the IList branch of LlDataSource, so its records wrap DataRow
        /// objects. Returns null for non-row records and for tables with no parent relations.
        /// </summary>
        public LlDataSource GetParentRows() {
            if (((_Record is System.Data.DataRowView) 
                        || (_Record is System.Data.DataRow))) {
                System.Data.DataRowView rowView = null;
                System.Data.DataRow row = null;
                ArrayList relDataRows = new ArrayList();
                if ((_Record is System.Data.DataRowView)) {
                    rowView = ((System.Data.DataRowView)(_Record));
                    row = rowView.Row;
                }
                else {
                    row = ((System.Data.DataRow)(_Record));
                }
                if ((row.Table.ParentRelations.Count > 0)) {
                    foreach (System.Data.DataRelation rel in row.Table.ParentRelations) {
                        relDataRows.AddRange(row.GetParentRows(rel));
                    }
                    // If relations exist but none match, the returned source is empty rather than
                    // null.
                    return new LlDataSource(relDataRows);
                }
                return null;
            }
            return null;
        }
        
        /// <summary>
        /// Mirrors GetParentRows, but follows the table's child relations.
        /// </summary>
        public LlDataSource GetChildRows() {
            System.Data.DataRowView rowView = null;
            System.Data.DataRow row = null;
            if (((_Record is System.Data.DataRowView) 
                        || (_Record is System.Data.DataRow))) {
                ArrayList relDataRows = new ArrayList();
                if ((_Record is System.Data.DataRowView)) {
                    rowView = ((System.Data.DataRowView)(_Record));
                    row = rowView.Row;
                }
                else {
                    row = ((System.Data.DataRow)(_Record));
                }
                if ((row.Table.ChildRelations.Count > 0)) {
                    foreach (System.Data.DataRelation rel in row.Table.ChildRelations) {
                        relDataRows.AddRange(row.GetChildRows(rel));
                    }
                    // For example, an order row whose table has child relations to line and
                    // payment tables yields all matching line rows, then all matching payment
                    // rows.
                    return new LlDataSource(relDataRows);
                }
                return null;
            }
            return null;
        }
    }
    
    /// <summary>
    /// Takes a snapshot of the record's values in a Hashtable when it is built, then walks the
    /// entries as LlDataItem objects. Hashtable order is not column or declaration order, so
    /// callers must not rely on position.
    /// </summary>
    internal class LlDataRecordEnumerator : IEnumerator {
        
        private Hashtable _Items;
        
        private IEnumerator _Enumerator;
        
        public LlDataRecordEnumerator(LlDataRecord parent) {
            _Items = new Hashtable();
            object rec = parent._Record;
            if ((rec is System.Data.DataRow)) {
                System.Data.DataRow dr = ((System.Data.DataRow)(rec));
                foreach (System.Data.DataColumn column in dr.Table.Columns) {
                    _Items.Add(column.ColumnName, dr[column]);
                }
            }
            else {
                // Values are read through the view's indexer rather than directly from the
                // underlying row.
                if ((rec is System.Data.DataRowView)) {
                    System.Data.DataRowView drv = ((System.Data.DataRowView)(rec));
                    foreach (System.Data.DataColumn column in drv.Row.Table.Columns) {
                        _Items.Add(column.ColumnName, drv[column.ColumnName]);
                    }
                }
                else {
                    if ((rec is System.Data.IDataReader)) {
                        System.Data.IDataReader dr = ((System.Data.IDataReader)(rec));
                        for (int i = 0; (i < dr.FieldCount); i = (i + 1)) {
                            // A repeated field name gets its index appended. For example, fields
                            // Id, Name, Id give keys Id, Name, Id2. This matches the column naming
                            // in LlDataSourceEnumerator, where the suffix is the count of columns
                            // already added, which equals the index.
                            _Items.Add((_Items.ContainsKey(dr.GetName(i)) ? dr.GetName(i) + i : dr.GetName(i)), dr.GetValue(i));
                        }
                    }
                    else {
                        // Any other object contributes its public readable properties and public
                        // fields, read through reflection. An exception thrown by a property
                        // getter propagates from this constructor.
                        Type type = rec.GetType();
                        PropertyInfo[] propInfo = type.GetProperties();
                        foreach (System.Reflection.PropertyInfo p in propInfo) {
                            if (((p.CanRead == true) 
                                        && (p.GetIndexParameters().Length == 0))) {
                                _Items.Add(p.Name, p.GetValue(rec, null));
                            }
                        }
                        FieldInfo[] fieldInfo = type.GetFields();
                        foreach (System.Reflection.FieldInfo f in fieldInfo) {
                            _Items.Add(f.Name, f.GetValue(rec));
                        }
                    }
                }
            }
            // Later changes to the source are not seen, since only the snapshot taken above is
            // enumerated.
            _Enumerator = _Items.GetEnumerator();
        }
        
        public object Current {
            get {
                // Every key placed in _Items above is a string, so LlDataItem's cast of the key to
                // string holds.
                return new LlDataItem((System.Collections.DictionaryEntry)_Enumerator.Current);
            }
        }
        
        public bool MoveNext() {
            return _Enumerator.MoveNext();
        }
        
        /// <summary>
        /// Unlike LlDataSourceEnumerator, rewinding works here, because the snapshot lives in
        /// memory.
        /// </summary>
        public void Reset() {
            _Enumerator.Reset();
        }
    }
    
    /// <summary>
    /// An immutable name/value pair for one column, field or property of a record.
    /// </summary>
    internal class LlDataItem {
        private string _Name;
        private object _Value;
        private System.Type _Type;
        
        public LlDataItem(System.Collections.DictionaryEntry item) {
            _Name = ((string)(item.Key));
            _Value = item.Value;
            _Type = item.GetType();
        }
        public string Name {
            get {
                return _Name;
            }
        }
        
        public object Value {
            get {
                return _Value;
            }
        }
    }

    /// <summary>
    /// Each exception type from here to the end of this namespace only forwards a message to
    /// Exception and adds no members, so a catch block can tell these failures apart only by their
    /// type.
    /// </summary>
    public class LL_UnknownObject_Exception : Exception {
        public LL_UnknownObject_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_No_TableObject_Exception : Exception {
        public LL_No_TableObject_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_No_Object_Exception : Exception {
        public LL_No_Object_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_No_TextObject_Exception : Exception {
        public LL_No_TextObject_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_Unknown_Exception : Exception {
        public LL_Unknown_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_Bad_Mode_Exception : Exception {
        public LL_Bad_Mode_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_CfgBadMode_Exception : Exception {
        public LL_CfgBadMode_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_OnlyWithOneTable_Exception : Exception {
        public LL_OnlyWithOneTable_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_UnknownVariable_Exception : Exception {
        public LL_UnknownVariable_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_UnknownField_Exception : Exception {
        public LL_UnknownField_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_UnknownSortOrder_Exception : Exception {
        public LL_UnknownSortOrder_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoPrinterCfg_Exception : Exception {
        public LL_NoPrinterCfg_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_SavePrinterCfg_Exception : Exception {
        public LL_SavePrinterCfg_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_Reserved_Exception : Exception {
        public LL_Reserved_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoValidPages_Exception : Exception {
        public LL_NoValidPages_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NotInHostPrinterMode_Exception : Exception {
        public LL_NotInHostPrinterMode_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NotFinished_Exception : Exception {
        public LL_NotFinished_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_BufferTooSmall_Exception : Exception {
        public LL_BufferTooSmall_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_BadCodePage_Exception : Exception {
        public LL_BadCodePage_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_CannotCreateTempFile_Exception : Exception {
        public LL_CannotCreateTempFile_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoDestination_Exception : Exception {
        public LL_NoDestination_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoChart_Exception : Exception {
        public LL_NoChart_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_User_Aborted_Exception : Exception {
        public LL_User_Aborted_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_Bad_DLLs_Exception : Exception {
        public LL_Bad_DLLs_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_No_Lang_DLL_Exception : Exception {
        public LL_No_Lang_DLL_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_No_Memory_Exception : Exception {
        public LL_No_Memory_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_Exception_Exception : Exception {
        public LL_Exception_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoData_Exception : Exception {
        public LL_NoData_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_LicenseViolation_Exception : Exception {
        public LL_LicenseViolation_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_NoWebServerLicense_Exception : Exception {
        public LL_NoWebServerLicense_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_TooManyConcurrentPrintJobs_Exception : Exception {
        public LL_TooManyConcurrentPrintJobs_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_DrawingNotFound_Exception : Exception {
        public LL_DrawingNotFound_Exception(string message) : base(message)
        {
        }
    }

    
    public class LL_BadDatabaseStructure_Exception : Exception {
        public LL_BadDatabaseStructure_Exception(string message) : base(message)
        {
        }
    }

    
    /// <summary>
    /// The LLSTG_ types follow the same message-only pattern as the LL_ types above.
    /// </summary>
    public class LLSTG_BadVersion_Exception : Exception {
        public LLSTG_BadVersion_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_Read_Exception : Exception {
        public LLSTG_Read_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_Write_Exception : Exception {
        public LLSTG_Write_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_UnknownSystem_Exception : Exception {
        public LLSTG_UnknownSystem_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_BadHandle_Exception : Exception {
        public LLSTG_BadHandle_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_EndOfList_Exception : Exception {
        public LLSTG_EndOfList_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_BadJob_Exception : Exception {
        public LLSTG_BadJob_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_AccessDenied_Exception : Exception {
        public LLSTG_AccessDenied_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_BadStorage_Exception : Exception {
        public LLSTG_BadStorage_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_CannotGetMetaFile_Exception : Exception {
        public LLSTG_CannotGetMetaFile_Exception(string message) : base(message)
        {
        }
    }

    
    public class LLSTG_NoStorage_Exception : Exception {
        public LLSTG_NoStorage_Exception(string message) : base(message)
        {
        }
    }
    
    public class LL_WrongThreadID_Exception : Exception {
        public LL_WrongThreadID_Exception(string message) : base(message)
        {
        }
    }

    public class LL_NoWebDesigner_Exception : Exception {
        public LL_NoWebDesigner_Exception(string message) : base(message)
        {
        }
    }
}
namespace evrilix.ListLabel12 {
    
    
    /// <summary>
    /// Flattens an object graph into a DataSet. Scalar members become columns. Member collections
    /// and nested objects become child tables, linked to the parent through __LL__ID and
    /// __LL__LinkID and through a DataRelation.
    /// </summary>
    internal class GenericListHelper {
        
        /// <summary>
        /// Shared by every call on this instance. Calling ReturnDatasetFromEnumInterface again adds
        /// rows to the same tables, and new IDs continue from the existing row count.
        /// </summary>
        private System.Data.DataSet resultSet;
        
        public GenericListHelper() {
            this.resultSet = new System.Data.DataSet();
        }

        /// <summary>
        /// Root rows get link ID 0, and the visited-type list starts empty.
        /// </summary>
        public System.Data.DataSet ReturnDatasetFromEnumInterface(System.Collections.IEnumerable baseInterface, Type targetType, string baseTableName) {
            this.AddDataTableFromObject(this.resultSet, baseInterface, targetType, baseTableName, 0, null);
            return this.resultSet;
        }
        
        /// <summary>
        /// Creates the table on first use, then adds one row per element of a collection, or one
        /// row for a single object. For each List-typed or class-typed member, it recurses into a
        /// child table named table_member, passing the current row's ID as the child's link ID.
        /// </summary>
        public void AddDataTableFromObject(System.Data.DataSet dataSet, object passedObj, Type targetType, string tableName, int foreignKeyID, System.Collections.Generic.List<Type> visitedTypeStack) {
            Type buildTargetType = targetType;
            Type arrayType = null;
            
            // Handles a non-generic collection class with a generic base. For example, a class
            // OrderList deriving from List<Order> builds its columns from Order.
            if ((targetType.IsGenericType == false) && (typeof(System.Collections.IEnumerable).IsAssignableFrom(targetType) == true) && (targetType.BaseType.IsGenericType == true)) {
                buildTargetType = targetType.BaseType.GetGenericArguments()[0];
            }
            PropertyInfo[] propInfo = null;
            FieldInfo[] fieldInfo = null;
            if ((visitedTypeStack == null)) {
                visitedTypeStack = new System.Collections.Generic.List<Type>();
            }
            // IDs are per table and start at 1. If the table already holds 5 rows, the next row
            // gets ID 6. Because a child table is shared by all parent rows, this keeps each child
            // ID unique.
            int internalID = 1;
            System.Data.DataTable dataTable = dataSet.Tables[tableName];
            if ((dataTable != null)) {
                internalID = (dataTable.Rows.Count + 1);
            }
            else {
                // An empty name falls back to the target type's name.
                if ((tableName.Length == 0)) {
                    tableName = targetType.Name;
                }
                dataTable = new System.Data.DataTable(tableName);
                this.resultSet.Tables.Add(dataTable);
                // __LL__ID numbers the rows within this table. __LL__LinkID holds the parent row's
                // __LL__ID, or 0 for root rows.
                dataTable.Columns.Add("__LL__ID", typeof(int));
                dataTable.Columns.Add("__LL__LinkID", typeof(int));
                propInfo = buildTargetType.GetProperties();
                
                foreach (System.Reflection.PropertyInfo p in propInfo) {
                    if ((p.CanRead == true) 
                                && (p.GetIndexParameters().Length == 0)) {
                        Type propType = p.PropertyType;
                        
                        // Only value types and string become columns. List<T> members and other
                        // class types are left for recursion. Nullable<T> is unwrapped to T,
                        // because a DataColumn does not accept Nullable types.
                        if ((propType.IsGenericType == false) 
                                    || (propType.GetGenericTypeDefinition().Equals(typeof(System.Collections.Generic.List<>)) == false)) {
                            
                            if ((propType.IsClass == false) 
                                        || (propType == typeof(string))) {
                                
                                if ((propType.IsGenericType == true) 
                                            && (propType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)) == true)) {
                                    propType = propType.GetGenericArguments()[0];
                                }
                                
                                dataTable.Columns.Add(p.Name, propType);
                            }
                        }
                    }
                }
                // Public fields follow the same column rules as properties. Fields need no
                // readability check.
                fieldInfo = buildTargetType.GetFields();
                
                foreach (System.Reflection.FieldInfo f in fieldInfo) {
                    Type fieldType = f.FieldType;
                    
                    if ((fieldType.IsGenericType == false) 
                                || (fieldType.GetGenericTypeDefinition().Equals(typeof(System.Collections.Generic.List<>)) == false)) {
                        
                        if ((fieldType.IsClass == false) 
                                    || (fieldType == typeof(string))) {
                            
                            if ((fieldType.IsGenericType == true) 
                                        && (fieldType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)) == true)) {
                                fieldType = fieldType.GetGenericArguments()[0];
                            }
                            
                            dataTable.Columns.Add(f.Name, fieldType);
                        }
                    }
                }
            }

            // With a null object, the table is still created but gets no rows. So a null list
            // member still yields its child table and relation.
            if (passedObj != null) {
                object curObject = null;
                System.Collections.IEnumerable castToEnumerable = null;
                // Input counts as a collection only if its type is generic, an array, or has a
                // generic base type. A plain ArrayList meets none of these and is handled as one
                // object.
                if ((passedObj is System.Collections.IEnumerable) && ((passedObj.GetType().IsGenericType == true) || (passedObj.GetType().IsArray == true) || (passedObj.GetType().BaseType.IsGenericType == true))) {
                    castToEnumerable = ((System.Collections.IEnumerable)(passedObj));
                }
            
            

            System.Collections.IEnumerator passedObjEnumerator = ((castToEnumerable != null) ? castToEnumerable.GetEnumerator() : null);
            if ((passedObjEnumerator != null))
              try { passedObjEnumerator.Reset(); } catch (NotSupportedException) { }
            // Without an enumerator, the condition is true and the body runs once, ending at the
            // return below. With one, the body runs once per element.
            while (((passedObjEnumerator != null) == false) || (passedObjEnumerator.MoveNext())) {
                bool hasValidList = false;

                List<PropertyInfo> dependentPropInfo = new List<PropertyInfo>();
                List<FieldInfo> dependentFieldInfo = new List<FieldInfo>();
                System.Data.DataRow row = dataTable.NewRow();
                row["__LL__ID"] = internalID;
                row["__LL__LinkID"] = foreignKeyID;
                if ((passedObjEnumerator != null)) {
                    curObject = passedObjEnumerator.Current;
                }
                else {
                    curObject = passedObj;
                }
                // A null element is skipped. Its row is never added, and internalID does not
                // advance.
                if ((curObject == null)) {
                    continue;
                }
                // These arrays are null here when the table already existed, because column
                // building was skipped. They are then fetched once and reused for later elements.
                if ((propInfo == null)) {
                    propInfo = buildTargetType.GetProperties();
                }
                if ((fieldInfo == null)) {
                    fieldInfo = buildTargetType.GetFields();
                }
                foreach (System.Reflection.PropertyInfo p in propInfo) {
                    if ((p.CanRead == true) 
                                && (p.GetIndexParameters().Length == 0)) {
                        
                        // Uses the same split as column building. List<T> members and class
                        // members other than string are recursed into; everything else is written
                        // to the row. Arrays are classes, so even an int[] member becomes a child
                        // table.
                        if ((((p.PropertyType.IsGenericType == true) 
                                    && (p.PropertyType.GetGenericTypeDefinition().Equals(typeof(System.Collections.Generic.List<>)) == true)) 
                                    || ((p.PropertyType.IsClass == true) 
                                    && (p.PropertyType != typeof(string))))) {
                            
                            dependentPropInfo.Add(p);
                            hasValidList = true;
                        }
                        else {
                            object value = p.GetValue(curObject, null);
                            // A null value is stored as DBNull.Value, the DataRow form of a
                            // missing value.
                            row[p.Name] = ((value != null) ? value : DBNull.Value);
                        }
                    }
                }
                foreach (System.Reflection.FieldInfo f in fieldInfo) {
                    
                    if ((((f.FieldType.IsGenericType == true) 
                                && (f.FieldType.GetGenericTypeDefinition().Equals(typeof(System.Collections.Generic.List<>)) == true)) 
                                || ((f.FieldType.IsClass == true) 
                                && (f.FieldType != typeof(string))))) {
                        
                        dependentFieldInfo.Add(f);
                        hasValidList = true;
                    }
                    else {
                        object value = f.GetValue(curObject);
                        row[f.Name] = ((value != null) ? value : DBNull.Value);
                    }
                }
                // The parent row is added before recursion, so it already exists when the child
                // rows linking to its ID are created.
                dataTable.Rows.Add(row);
                if (hasValidList == true) {
                    arrayType = null;
                    foreach (System.Reflection.PropertyInfo p in dependentPropInfo) {
                        arrayType = p.PropertyType;
                        // The child element type is the array element type, or the first generic
                        // argument of a generic enumerable, or else the member type itself. For
                        // example, List<Line> and Line[] both give Line, and a single Address
                        // member gives Address, with one child row per parent.
                        Type targetListType = ((arrayType.IsArray == true) ? arrayType.GetElementType() : (((arrayType.IsGenericType == true) && (typeof(System.Collections.IEnumerable).IsAssignableFrom(arrayType) == true)) ? arrayType.GetGenericArguments()[0] : arrayType));

                        // Blocks expanding a type again on the current recursion path. For a Node
                        // with a List<Node> Children member, the first level of children is
                        // expanded. Inside that call Node is on the stack, so grandchildren are
                        // skipped. Removing the type afterwards lets sibling members of the same
                        // type still expand.
                        if (visitedTypeStack.Contains(targetListType) == false)
                        {
                            visitedTypeStack.Add(targetListType);

                            AddDataTableFromObject(dataSet, p.GetValue(curObject, null), targetListType, (tableName + ("_" + p.Name)), internalID, visitedTypeStack);
                            visitedTypeStack.Remove(targetListType);

                            // The relation is added only while handling the row with ID 1, because
                            // its name, table + "2" + member, must be unique in the DataSet. Later
                            // rows reuse it. If the table already had rows from an earlier call,
                            // no relation is added here.
                            if (internalID == 1) {
                                dataSet.Relations.Add(new System.Data.DataRelation((tableName + ("2" + p.Name)), dataSet.Tables[tableName].Columns["__LL__ID"], dataSet.Tables[(tableName + ("_" + p.Name))].Columns["__LL__LinkID"]));
                            }
                        }
                    }
                    // Fields go through the same recursion and relation steps as the properties
                    // above.
                    foreach (FieldInfo f in dependentFieldInfo) {
                        arrayType = f.FieldType;
                        Type targetListType = ((arrayType.IsArray == true) ? arrayType.GetElementType() : (((arrayType.IsGenericType == true) && (typeof(System.Collections.IEnumerable).IsAssignableFrom(arrayType) == true)) ? arrayType.GetGenericArguments()[0] : arrayType));

                        if (visitedTypeStack.Contains(targetListType) == false)
                        {
                            visitedTypeStack.Add(targetListType);

                            AddDataTableFromObject(dataSet, f.GetValue(curObject), targetListType, (tableName + ("_" + f.Name)), internalID, visitedTypeStack);
                            visitedTypeStack.Remove(targetListType) ;

                            if (internalID == 1) {
                                dataSet.Relations.Add(new System.Data.DataRelation((tableName + ("2" + f.Name)), dataSet.Tables[tableName].Columns["__LL__ID"], dataSet.Tables[(tableName + ("_" + f.Name))].Columns["__LL__LinkID"]));
                            }
                        }
                    }
                }
                // Advances only after a row was added, so IDs stay consecutive within the table.
                internalID = (internalID + 1);
                // A single object produces exactly one row, so the loop ends here.
                if ((passedObjEnumerator == null)) {
                    return;
                }
            }
            }
        }
    }
}
