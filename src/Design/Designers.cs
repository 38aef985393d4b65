/*
 * Design-time support for the ListLabel component and its RTF and preview controls. A smart-tag
 * action list reads and writes the component's data-binding and automatic-print settings, and the
 * component designer attaches that list and, in design mode, may open an info dialog on a separate
 * thread. Attributes on the action-list properties pick the dropdown and file-dialog editors.
 * Those editors check whether context.Instance is the component itself (properties window) or the
 * action list (smart tag), and read their input from whichever one it is. A converter turns
 * function parameters into "type, description" text and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Globalization;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Forms.Design.Behavior;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace evrilix.ListLabel12.Design
{
	// Database properties (shown in Smartag)
	class ListLabelChooseDataSourceActionList : DesignerActionList
	{
		/// <summary>
		/// Set once in the constructor with an 'as' cast; every property below reads from and
		/// writes to this instance.
		/// </summary>
		ListLabel listlabelInstance;

		public ListLabelChooseDataSourceActionList(System.ComponentModel.IComponent component)
			: base(component)
		{
			listlabelInstance = component as ListLabel;
			// With AutoShow false, the smart-tag panel does not pop open when the component is
			// dropped on a form; the user opens it from the glyph.
			AutoShow = false;
		}

		/// <summary>
		/// Each property item name must match a property of this class by its exact spelling,
		/// because the panel binds the items by name. Items are grouped by the category strings
		/// "Data" and "Options".
		/// </summary>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection colItms = new DesignerActionItemCollection();
			colItms.Add(new DesignerActionHeaderItem("Select databinding properties", "Data"));
			colItms.Add(new DesignerActionPropertyItem("SetDataSource", "DataSource:", "Data"));
			colItms.Add(new DesignerActionPropertyItem("SetDataMember", "DataMember:", "Data"));
			colItms.Add(new DesignerActionPropertyItem("SetAutoProjectType", "Project Type:", "Options"));
			colItms.Add(new DesignerActionPropertyItem("SetAutoDesignerFile", "Project File:", "Options"));
			colItms.Add(new DesignerActionPropertyItem("SetAutoDestination", "Destination:", "Options"));
			colItms.Add(new DesignerActionPropertyItem("SetAutoMasterMode", "Add master data as variables", "Options"));
            colItms.Add(new DesignerActionPropertyItem("SetAutoShowSelectFile", "Show file select dialog", "Options"));
            colItms.Add(new DesignerActionPropertyItem("SetAutoShowPrintOptions", "Show print options dialog", "Options"));
            return colItms;
		}

		/// <summary>
		/// Looks the property up through TypeDescriptor so that setters go through the component's
		/// PropertyDescriptor rather than direct assignment, letting the designer see a normal
		/// property edit. A missing name throws ArgumentException with the name as the parameter
		/// name.
		/// </summary>
		private PropertyDescriptor GetPropertyByName(string propName)
		{
			PropertyDescriptor prop = System.ComponentModel.TypeDescriptor.GetProperties(listlabelInstance)[propName];
			if (prop == null)
				throw new ArgumentException("Matching ListLabel property not found!", propName);
			else
				return prop;
		}

		[AttributeProvider(typeof(IListSource))]
		public object SetDataSource
		{
			get
			{
				return listlabelInstance.DataSource;
			}
			set
			{
				// Written through the descriptor; the getter reads the field directly, so both
				// reflect the same component state.
				GetPropertyByName("DataSource").SetValue(listlabelInstance, value);
			}
		}

		/// <summary>
		/// The DataMemberEditor opened here finds this action list in context.Instance and reads
		/// SetDataSource to list the tables.
		/// </summary>
		[AttributeProvider(typeof(string))]
		[Editor(typeof(DataMemberEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SetDataMember
		{
			get
			{
				return listlabelInstance.DataMember;
			}
			set
			{
				GetPropertyByName("DataMember").SetValue(listlabelInstance, value);
			}
		}

		[AttributeProvider(typeof(LlProject))]
		public LlProject SetAutoProjectType
		{
			get
			{
				return listlabelInstance.AutoProjectType;
			}
			set
			{
				GetPropertyByName("AutoProjectType").SetValue(listlabelInstance, value);
			}
		}

		[AttributeProvider(typeof(LlPrintMode))]
		public LlPrintMode SetAutoDestination
		{
			get
			{
				return listlabelInstance.AutoDestination;
			}
			set
			{
				GetPropertyByName("AutoDestination").SetValue(listlabelInstance, value);
			}
		}

		/// <summary>
		/// DesignerFileEditor reads SetAutoProjectType from this action list to choose which file
		/// extension the dialog filters on.
		/// </summary>
		[AttributeProvider(typeof(string))]
		[Editor(typeof(DesignerFileEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SetAutoDesignerFile
		{
			get
			{
				return listlabelInstance.AutoDesignerFile;
			}
			set
			{
				GetPropertyByName("AutoDesignerFile").SetValue(listlabelInstance, value);
			}
		}

		/// <summary>
		/// Maps the enum onto a checkbox. The getter returns true only for AsVariables, so any
		/// other stored mode shows as unchecked. Setting false writes AutoDetectStacked, which
		/// replaces whatever mode was there before.
		/// </summary>
		[AttributeProvider(typeof(bool))]
		public bool SetAutoMasterMode
		{
			get
			{
				return (listlabelInstance.AutoMasterMode == LlAutoMasterMode.AsVariables);
			}
			set
			{
				GetPropertyByName("AutoMasterMode").SetValue(listlabelInstance, value ? LlAutoMasterMode.AsVariables : LlAutoMasterMode.AutoDetectStacked);
			}
		}

        [AttributeProvider(typeof(bool))]
        public bool SetAutoShowSelectFile
        {
            get
            {
                return listlabelInstance.AutoShowSelectFile;
            }
            set
            {
                GetPropertyByName("AutoShowSelectFile").SetValue(listlabelInstance, value);
            }
        }

        [AttributeProvider(typeof(bool))]
        public bool SetAutoShowPrintOptions
        {
            get
            {
                return listlabelInstance.AutoShowPrintOptions;
            }
            set
            {
                GetPropertyByName("AutoShowPrintOptions").SetValue(listlabelInstance, value);
            }
        }

    }

	// definition of Designer class
	class ListLabelDesigner : ComponentDesigner
	{
		/// <summary>
		/// The action list is added first so the smart tag exists in every case. The registry value
		/// defaults to 1 when absent, so a fresh key means the dialog is shown. CreateSubKey opens
		/// the key, creating it if needed. The dialog runs on its own thread so that Initialize
		/// returns without waiting on a modal window. base.Initialize runs last.
		/// </summary>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			ActionLists.Add(new ListLabelChooseDataSourceActionList(component));
			if (component.Site.DesignMode)
			{
				RegistryKey regKeyCU = Registry.CurrentUser.CreateSubKey(@"Software\evrilix\List & Label\.NET Component");
				if (Convert.ToBoolean(regKeyCU.GetValue("ListLabelShowInfoDialog", 1)))
				{
					Thread infoDialogThread = new Thread(new ThreadStart(ShowInfoDialog));
					infoDialogThread.Start();
				}
				regKeyCU.Close();
			}
			base.Initialize(component);
		}

		/// <summary>
		/// Runs on the worker thread started in Initialize. ShowDialog blocks only that thread
		/// until the form closes, and the form is then disposed.
		/// </summary>
		private void ShowInfoDialog()
		{
			UIDesignerHelpForm infoForm = new UIDesignerHelpForm();
			infoForm.ShowDialog();
			infoForm.Dispose();
		}
	}


	// Editor to select data members from available tables
	class DataMemberEditor : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Kept as a field so list_Click can close the dropdown that EditValue opened.
		/// </summary>
		IWindowsFormsEditorService service;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Fills a ListBox with the table names of the DataSet and appends "(none)" as the last
		/// item, then blocks in DropDownControl until a click closes it. With tables Orders and
		/// Customers the items are [Orders, Customers, (none)]. Picking index 0 returns "Orders",
		/// picking index 2 returns the empty string, and closing with no selection (SelectedIndex
		/// -1) returns the old value. If the data source is not a DataSet, only "(none)" is
		/// offered.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ListBox list = new ListBox();
			list.Click += new EventHandler(list_Click);
			System.Data.DataSet dsDataset = null;

			if (context != null)
			{
                // A ListLabel instance means the properties window called the editor; otherwise
                // the smart-tag action list did.
                ListLabel lstl = context.Instance as ListLabel;
                if (lstl != null)
                {
                    // Choose DataSource property via properties window
                    dsDataset = lstl.DataSource as DataSet;
                }
                else
                {
                    // Choose DataSource property via context menu
                    dsDataset = (context.Instance as ListLabelChooseDataSourceActionList).SetDataSource as DataSet;
                }

				if (dsDataset != null)
				{
					foreach (DataTable datatable in dsDataset.Tables)
					{
						list.Items.Add(datatable.TableName);
					}
				}
			}

			list.Items.Add("(none)");

			service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			service.DropDownControl(list);
			// Removes the handler so the ListBox holds no reference back to this editor.
			list.Click -= new EventHandler(list_Click);

			// "(none)" is always the last item, so comparing against Count - 1 tells it apart from
			// a real table name.
			if (list.SelectedIndex != list.Items.Count - 1 && list.SelectedItem != null)
				return list.SelectedItem;
			else if (list.SelectedIndex == list.Items.Count - 1)
				return string.Empty;
			else
				return value;
		}

		protected void list_Click(object sender, EventArgs e)
		{
			service.CloseDropDown();
		}
	}

	// Allow user to select project file with fileselect dialog
	class DesignerFileEditor : System.Windows.Forms.Design.FileNameEditor
	{
		/// <summary>
		/// Filled in EditValue before the base editor shows the dialog, so SetFileDialogOptions can
		/// pick the extension.
		/// </summary>
		LlProject projectTypeToSelect;
		private OpenFileDialog myFileDialog = null;
		/// <summary>
		/// The base FileNameEditor hands its dialog over through InitializeDialog. Once
		/// myFileDialog is kept, each later call re-applies the filter for the current project type
		/// before base.EditValue shows the dialog.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null)
			{
				ListLabel lstl = context.Instance as ListLabel;
				if (lstl != null)
				{
					// Choose value via properties window
					projectTypeToSelect = lstl.AutoProjectType;
					SetFileDialogOptions();
				}
				else
				{
					projectTypeToSelect = (context.Instance as ListLabelChooseDataSourceActionList).SetAutoProjectType;
					SetFileDialogOptions();
				}
			}
			return base.EditValue(context, provider, value);
		}

		// Show *.lst, *.lbl or *.crd depending on project type
		protected void SetFileDialogOptions()
		{
			// Until InitializeDialog has supplied the dialog, this does nothing; InitializeDialog
			// then calls it itself.
			if (myFileDialog != null)
			{
				string filter = string.Empty;
				// For List the result is "List Projects (*.lst)|*.lst|All files (*.*)|*.*". The
				// trailing '|' in each prefix joins the two filter pairs, and any other project
				// type gets only the All files pair.
				if (projectTypeToSelect == LlProject.List)
					filter = "List Projects (*.lst)|*.lst|";
				else if (projectTypeToSelect == LlProject.Label)
					filter = "Label Projects (*.lbl)|*.lbl|";
				else if (projectTypeToSelect == LlProject.Card)
					filter = "Card Projects (*.crd)|*.crd|";

				myFileDialog.Filter = filter + "All files (*.*)|*.*";
				myFileDialog.Title = "Open Project File";
				myFileDialog.RestoreDirectory = true;
			}
		}

		protected override void InitializeDialog(OpenFileDialog openFileDialog)
		{
			myFileDialog = openFileDialog;
			SetFileDialogOptions();
		}
	}

	// Allow user to select preview file with fileselect dialog
	class DesignerFileEditorPreview : System.Windows.Forms.Design.FileNameEditor
	{
		private OpenFileDialog myFileDialog = null;
		/// <summary>
		/// Defers entirely to the base editor; the .LL filter is applied when the base passes its
		/// dialog to InitializeDialog.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return base.EditValue(context, provider, value);
		}

		// Show *.ll
		protected void SetFileDialogOptions()
		{
			if (myFileDialog != null)
			{
				// The filter is fixed, since preview files have one extension regardless of
				// project type.
				string filter = "LL-Preview (*.LL)|*.LL|";

				myFileDialog.Filter = filter + "All files (*.*)|*.*";
				myFileDialog.Title = "Open Preview File";
				myFileDialog.RestoreDirectory = true;
			}
		}

		protected override void InitializeDialog(OpenFileDialog openFileDialog)
		{
			myFileDialog = openFileDialog;
			SetFileDialogOptions();
		}
	}


	// Editor to select preview control from available preview components on form
	class PreviewControlEditor : System.Drawing.Design.UITypeEditor
	{
		IWindowsFormsEditorService service;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Lists the site names of preview-capable components in the designer container and appends
		/// "(none)" last. A pick is turned back into the component by looking its name up in the
		/// container's collection, and "(none)" yields null. Closing without a selection keeps the
		/// old value. context is dereferenced without a null check.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			ListBox list = new ListBox();
			list.Click += new EventHandler(list_Click);
			ComponentCollection components = context.Container.Components;

            // Show list of ListLabelDocument, ListLabelPreview and Windows Previews in form 
			foreach (System.ComponentModel.IComponent component in components)
			{
				// Accepts four types: the component's own document and preview control, plus the
				// two Windows Forms print-preview classes.
				if (component is ListLabelDocument || component is PrintPreviewControl || component is PrintPreviewDialog || component is ListLabelPreviewControl)
				{
					list.Items.Add(component.Site.Name);
				}
			}

			list.Items.Add("(none)");

			service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			service.DropDownControl(list);
			list.Click -= new EventHandler(list_Click);

            // Return selected control
			if (list.SelectedIndex != list.Items.Count - 1 && list.SelectedItem != null)
				return components[list.SelectedItem.ToString()];
			else if (list.SelectedIndex == list.Items.Count - 1)
				return null;
			else
				return value;
		}

		protected void list_Click(object sender, EventArgs e)
		{
			service.CloseDropDown();
		}
	}

	// Show parameter type and description in form [type, description]
	class DesignerFunctionParameterConverter : ExpandableObjectConverter
	{
		/// <summary>
		/// Advertises string conversion so the property grid shows a one-line summary next to the
		/// expandable object.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null)
			{
				DesignerFunctionParameter param = (DesignerFunctionParameter)value;
				// Yields "{Type}, {Description}", the same shape ConvertFrom parses back.
				return string.Format("{0}, {1}", param.Type.ToString(), param.Description);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Splits at the first comma only, so the description may itself contain commas: "X, a, b"
		/// gives type "X" and description "a, b". Enum.IsDefined is case-sensitive, so a type name
		/// that differs only in case is rejected even though Enum.Parse is asked to ignore case.
		/// Text with no comma fails. Every failure, including those thrown inside the try, surfaces
		/// as a new ArgumentException naming the input text.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				try
				{
					DesignerFunctionParameter param = new DesignerFunctionParameter();
					string str = (string)value;
					string[] parts = str.Split(new char[] { ',' }, 2);
					if (parts.Length != 2)
						throw new ArgumentException("Cannot Convert '" + str + "' to type DesignerFunctionParameter");
					parts[0] = parts[0].Trim();
					if (Enum.IsDefined(typeof(LlParamType), parts[0]))
						param.Type = (LlParamType)Enum.Parse(typeof(LlParamType), parts[0], true);
					else
						throw new ArgumentException("Cannot Convert '" + str + "' to type DesignerFunctionParameter");
					param.Description = parts[1].Trim();
					return param;
				}
				catch
				{
					throw new ArgumentException("Cannot Convert '" + value.ToString() + "' to type DesignerFunctionParameter");
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}


    /// <summary>
    /// Creates the action-list collection lazily on first access and returns the same cached
    /// collection after that.
    /// </summary>
    public class ListLabelRTFControlDesigner : ControlDesigner
	{
		private DesignerActionListCollection actionLists = null;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ListLabelRTFControlActionList(this.Component));
				}
				return actionLists;
			}
		}
	}

	public class ListLabelRTFControlActionList : DesignerActionList
	{
		ListLabelRTFControl rtfControl;
		DesignerActionService designerActionSvc;
		/// <summary>
		/// The 'as' cast leaves rtfControl null if the component is of another type; the properties
		/// below assign straight to the control.
		/// </summary>
		public ListLabelRTFControlActionList(IComponent component)
			: base(component)
		{
			rtfControl = component as ListLabelRTFControl;
			designerActionSvc = GetService(typeof(DesignerActionService)) as DesignerActionService;
		}
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection colItms = new DesignerActionItemCollection();

			colItms.Add(new DesignerActionHeaderItem("Select RTF-Control properties"));
			colItms.Add(new DesignerActionPropertyItem("ParentComponent", "ParentComponent:", "Properties", "Parent component for the editor."));
			colItms.Add(new DesignerActionPropertyItem("TextMode", "TextMode:", "Properties", "Text mode for content property. Set to Plain for Plain text, RTF otherwise."));
			return colItms;
		}

		public ListLabel ParentComponent
		{
			get
			{
				return rtfControl.ParentComponent;
			}
			set
			{
				rtfControl.ParentComponent = value;
			}
		}

		public LlRTFTextMode TextMode
		{
			get
			{
				return rtfControl.TextMode;
			}
			set
			{
				rtfControl.TextMode = value;
			}
		}
	}

	/// <summary>
	/// Same lazy, cached pattern as the RTF designer, for the preview control.
	/// </summary>
	public class ListLabelPreviewControlDesigner : ControlDesigner
	{
		private DesignerActionListCollection actionLists = null;

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ListLabelPreviewControlActionList(this.Component));
				}
				return actionLists;
			}
		}
	}

	public class ListLabelPreviewControlActionList : DesignerActionList
	{
		ListLabelPreviewControl previewControl;
		DesignerActionService designerActionSvc;
		/// <summary>
		/// The properties below forward straight to the preview control's own properties.
		/// </summary>
		public ListLabelPreviewControlActionList(IComponent component)
			: base(component)
		{
			previewControl = component as ListLabelPreviewControl;
			designerActionSvc = GetService(typeof(DesignerActionService)) as DesignerActionService;
		}
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			DesignerActionItemCollection colItms = new DesignerActionItemCollection();

			colItms.Add(new DesignerActionHeaderItem("Select Preview-Control properties"));
			colItms.Add(new DesignerActionPropertyItem("FileName", "FileName:", "Properties", "Preview file to be displayed."));
			colItms.Add(new DesignerActionPropertyItem("ShowThumbnails", "Show Thumbnails", "Properties", "Show or hide the thumbnail bar."));
			colItms.Add(new DesignerActionPropertyItem("ShowToolbar", "Show Toolbar", "Properties", "Show or hide the default toolbar."));
			return colItms;
		}

		public bool ShowThumbnails
		{
			get
			{
				return previewControl.ShowThumbnails;
			}
			set
			{
				previewControl.ShowThumbnails = value;
			}
		}

		public bool ShowToolbar
		{
			get
			{
				return previewControl.ShowToolbar;
			}
			set
			{
				previewControl.ShowToolbar = value;
			}
		}

		/// <summary>
		/// DesignerFileEditorPreview restricts the dialog to preview files and keeps an All files
		/// option.
		/// </summary>
		[AttributeProvider(typeof(string))]
		[Editor(typeof(DesignerFileEditorPreview), typeof(System.Drawing.Design.UITypeEditor))]
		public string FileName
		{
			get
			{
				return previewControl.FileName;
			}
			set
			{
				previewControl.FileName = value;
			}
		}
	}

}
