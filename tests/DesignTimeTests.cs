using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using evrilix.ListLabel12;
using evrilix.ListLabel12.Design;
using Microsoft.Win32;
using Xunit;

namespace ListLabel12.Tests
{
	public class DesignTimeTests
	{
		// The key ListLabelDesigner reads (the first commit's string).
		const string ProductKey = @"Software\evrilix\List & Label", InfoKey = ProductKey + @"\.NET Component";

		[Fact]
		public void RtfControlGivesItsTextAsRtfOrPlain()
		{
			using (ListLabel ll = new ListLabel())
			using (Form form = new Form())
			{
				ListLabelRTFControl rtf = new ListLabelRTFControl(), orphan = new ListLabelRTFControl();
				form.Controls.Add(rtf);
				form.Controls.Add(orphan);
				form.Show();
				rtf.ParentComponent = ll;
				rtf.TextMode = LlRTFTextMode.RTF;
				rtf.Text = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Total {\b 42} EUR\par}";
				Assert.StartsWith(@"{\rtf1", rtf.Text);
				Assert.Contains(@"\b 42\b0", rtf.Text);
				rtf.TextMode = LlRTFTextMode.Plain;
				Assert.Equal("Total 42 EUR", rtf.Text.TrimEnd());
				rtf.Text = "Net amount";
				Assert.Equal("Net amount", rtf.Text);
				rtf.TextMode = LlRTFTextMode.RTF;
				Assert.StartsWith(@"{\rtf1", rtf.Text);
				Assert.Contains("Net amount", rtf.Text);
				Assert.Throws<NoParentComponentException>(() => orphan.Text);
				Assert.Throws<NoParentComponentException>(() => orphan.Text = "x");
			}
		}

		[Fact]
		public void FormsDesignerSupportsTheComponents()
		{
			bool keyExisted;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductKey))
				keyExisted = key != null;
			object oldValue = SetInfoValue(1);
			try
			{
				using (DesignSurface surface = new DesignSurface())
				{
					surface.BeginLoad(typeof(Form));
					IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));

					// Placing the component opens the info dialog; "do not show again" keeps it from the next one.
					ListLabel ll = (ListLabel)host.CreateComponent(typeof(ListLabel), "listLabel1");
					Form info = WaitFor(() => InfoDialogs().FirstOrDefault(f => f.Visible));
					Assert.NotNull(info);
					ManualResetEvent closed = new ManualResetEvent(false);
					info.Invoke((MethodInvoker)delegate
					{
						info.FormClosed += delegate { closed.Set(); };
						info.Controls.OfType<CheckBox>().Single().Checked = true;
						info.Controls.OfType<Button>().Single().PerformClick();
					});
					Assert.True(closed.WaitOne(10000));
					Assert.Equal(0, SetInfoValue(0));
					host.CreateComponent(typeof(ListLabel), "listLabel2");
					Thread.Sleep(1500);
					Assert.DoesNotContain(InfoDialogs(), f => f != info);

					// The smart tag reads and sets the component's properties.
					ListLabelChooseDataSourceActionList tag = (ListLabelChooseDataSourceActionList)ActionList(host, ll);
					DataSet data = new DataSet();
					data.Tables.Add("Customers");
					data.Tables.Add("Orders");
					tag.SetDataSource = data;
					tag.SetDataMember = "Customers";
					tag.SetAutoProjectType = LlProject.Card;
					Assert.Equal("Customers|Card", ll.DataMember + "|" + ll.AutoProjectType);

					// The smart tag's DataMember editor offers the tables; the file editor filters by project type.
					EditorSite site = new EditorSite { Instance = tag, Container = host.Container, Pick = "Orders" };
					Assert.Equal("Orders", Edit(tag, "SetDataMember", site, "Customers"));
					Assert.Equal(new[] { "Customers", "Orders", "(none)" }, site.Offered);
					Assert.Equal("Card Projects (*.crd)|*.crd|All files (*.*)|*.*", new FileEditorProbe().FilterFor(site));
					tag.SetAutoProjectType = LlProject.Label;
					Assert.Equal("Label Projects (*.lbl)|*.lbl|All files (*.*)|*.*", new FileEditorProbe().FilterFor(site));

					// The PreviewControl editor offers the preview components on the form.
					host.CreateComponent(typeof(ListLabelDocument), "document1");
					host.CreateComponent(typeof(PrintPreviewControl), "printPreview1");
					ListLabelPreviewControl preview = (ListLabelPreviewControl)host.CreateComponent(typeof(ListLabelPreviewControl), "llPreview1");
					ListLabelRTFControl rtf = (ListLabelRTFControl)host.CreateComponent(typeof(ListLabelRTFControl), "rtf1");
					site = new EditorSite { Instance = ll, Container = host.Container, Pick = "llPreview1" };
					Assert.Same(preview, Edit(ll, "PreviewControl", site, null));
					Assert.Equal(new[] { "document1", "printPreview1", "llPreview1", "(none)" }, site.Offered);

					// The controls' smart tags.
					ListLabelRTFControlActionList rtfTag = (ListLabelRTFControlActionList)ActionList(host, rtf);
					rtfTag.ParentComponent = ll;
					Assert.Same(ll, rtf.ParentComponent);
					ListLabelPreviewControlActionList previewTag = (ListLabelPreviewControlActionList)ActionList(host, preview);
					previewTag.ShowToolbar = false;
					Assert.False(preview.ShowToolbar);
				}

				// The property grid's converter for function parameters.
				TypeConverter converter = TypeDescriptor.GetProperties(typeof(DesignerFunction))["Parameter1"].Converter;
				DesignerFunctionParameter parameter = (DesignerFunctionParameter)converter.ConvertFrom("Double, Amount");
				Assert.Equal(LlParamType.Double, parameter.Type);
				Assert.Equal("Amount", parameter.Description);
				Assert.Equal("Double, Amount", converter.ConvertToString(parameter));

				// The toolbox bitmap the attribute names.
				ToolboxBitmapAttribute bitmap = (ToolboxBitmapAttribute)TypeDescriptor.GetAttributes(typeof(ListLabel))[typeof(ToolboxBitmapAttribute)];
				Assert.Equal(new Size(16, 16), bitmap.GetImage(typeof(ListLabel)).Size);
			}
			finally
			{
				foreach (Form f in InfoDialogs())
					f.Invoke((MethodInvoker)f.Close);
				SetInfoValue(oldValue);
				if (!keyExisted)
					Registry.CurrentUser.DeleteSubKeyTree(ProductKey);
			}
		}

		// Sets (or, for null, deletes) the value ListLabelDesigner reads and gives the old one. Each use opens
		// its own key and flushes it: under Mono, closing a key invalidates the other open keys for its path.
		static object SetInfoValue(object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InfoKey))
			{
				object old = key.GetValue("ListLabelShowInfoDialog");
				if (value == null)
					key.DeleteValue("ListLabelShowInfoDialog", false);
				else
					key.SetValue("ListLabelShowInfoDialog", value);
				key.Flush();
				return old;
			}
		}

		static DesignerActionList ActionList(IDesignerHost host, IComponent component)
		{
			return ((ComponentDesigner)host.GetDesigner(component)).ActionLists[0];
		}

		// Edits a property with its editor, as the property grid or the smart-tag panel would.
		static object Edit(object component, string property, EditorSite site, object value)
		{
			return ((UITypeEditor)TypeDescriptor.GetProperties(component)[property].GetEditor(typeof(UITypeEditor))).EditValue(site, site, value);
		}

		// The info dialogs open on their own threads; the list may change while it is read.
		static List<Form> InfoDialogs()
		{
			for (; ; )
			{
				try { return Application.OpenForms.OfType<UIDesignerHelpForm>().Cast<Form>().Where(f => f.IsHandleCreated && !f.IsDisposed).ToList(); }
				catch (InvalidOperationException) { }
			}
		}

		static T WaitFor<T>(Func<T> found) where T : class
		{
			for (int i = 0; i < 100; i++, Thread.Sleep(100))
				if (found() != null)
					return found();
			return null;
		}

		// Stands where the property grid or the smart-tag panel would: context and drop-down service.
		class EditorSite : ITypeDescriptorContext, IWindowsFormsEditorService
		{
			public object Instance { get; set; }
			public IContainer Container { get; set; }
			public string Pick;
			public string[] Offered;
			public PropertyDescriptor PropertyDescriptor { get { return null; } }
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
			public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
			public void DropDownControl(Control control)
			{
				ListBox list = (ListBox)control;
				Offered = list.Items.Cast<object>().Select(o => o.ToString()).ToArray();
				list.SelectedItem = Pick;
			}
			public void CloseDropDown() { }
			public DialogResult ShowDialog(Form dialog) { return DialogResult.Cancel; }
		}

		class FileEditorProbe : DesignerFileEditor
		{
			public string FilterFor(ITypeDescriptorContext context)
			{
				try { EditValue(context, (IServiceProvider)context, ""); }
				catch (NotImplementedException) { } // Mono has no FileNameEditor.EditValue (no dialog)
				using (OpenFileDialog dialog = new OpenFileDialog())
				{
					InitializeDialog(dialog);
					return dialog.Filter;
				}
			}
		}
	}
}
