/*
 * Provides a Windows Forms control for building alarm threshold rules from three drop-downs
 * (filter, operator, value) and listing each added rule as a row of radio, network and rule text.
 * Picking a filter refills the value list with dBm or volt steps, clears the stored value and
 * disables the action buttons. Picking an operator or a value copies it into a field, and the
 * value handler re-enables the buttons once all three drop-downs have a selection. The Add button
 * rechecks the selections, builds the rule text from the stored fields and appends it to both the
 * list view and an in-memory list. The fields m_Filter, m_Operator and m_Value must be filled by
 * the selection handlers before Add runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace DalleTro.RadioNetworkEditor
	{
	public class AlarmView : UserControl
		{
		#region Controls

		private ToolStrip toolStrip;
		private ListView _listView;
		private ColumnHeader colName;
		private ColumnHeader colIp;
		private ColumnHeader colFilterRule;
		private ToolStripLabel toolStripLabelFilter;
		private ToolStripComboBox toolStripComboBoxFilter;
		private ToolStripLabel toolStripLabelThreshold;
		private ToolStripComboBox toolStripComboBoxOperator;
		private ToolStripLabel toolStripLabelValue;
		private ToolStripComboBox toolStripComboBoxValue;
		private ToolStripButton toolStripBtnDelete;
		private ToolStripButton toolStripBtnEdit;
		private ToolStripButton toolStripBtnAdd;
		private ToolStripSeparator toolStripSeparatorRadio;
		private ToolStripSeparator toolStripSeparatorThreshold;
		private ToolStripSeparator toolStripSeparatorValue;
		private ToolStripLabel toolStripLabelRadio;

		#endregion

		#region Private variables

		private IContainer components = null;
		/// <summary>
		/// Holds the rule text of every added row, in the same order as the rows are added to the
		/// list view.
		/// </summary>
		private List<string> m_alarmFilterRules = new List<string>();

		/// <summary>
		/// Each of these fields keeps the latest selection or generated text, which the handlers
		/// share.
		/// </summary>
		string m_filterRule = "";
		string m_Filter = "";
		string m_Operator = "";
		string m_Value = "";
		string m_Radio = "";
		string m_Network = "";

		#endregion

		public AlarmView()
			{
				InitializeComponent();
				// Runs right after InitializeComponent, while m_alarmFilterRules is still empty,
				// so at construction its loop shows nothing.
				AlarmView_Load();
			}

		private void AlarmView_Load(object sender, EventArgs e)
		{
			MessageBox.Show("You are in the UserControl.Load event.");
		}

		/// <summary>
		/// Shows one message box per stored rule text, in the order the rules were added.
		/// </summary>
		private void AlarmView_Load()
			{
			foreach (string strlist in m_alarmFilterRules)
				{
				MessageBox.Show(strlist.ToString());
			}

			
		}


		/// <summary>
		/// Disposes the designer container only on an explicit dispose, then lets the base control
		/// release the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmView));
			ListViewItem listViewItem1 = new ListViewItem("");
			toolStrip = new ToolStrip();
			toolStripLabelRadio = new ToolStripLabel();
			toolStripSeparatorRadio = new ToolStripSeparator();
			toolStripLabelFilter = new ToolStripLabel();
			toolStripComboBoxFilter = new ToolStripComboBox();
			toolStripSeparatorThreshold = new ToolStripSeparator();
			toolStripLabelThreshold = new ToolStripLabel();
			toolStripComboBoxOperator = new ToolStripComboBox();
			toolStripSeparatorValue = new ToolStripSeparator();
			toolStripLabelValue = new ToolStripLabel();
			toolStripComboBoxValue = new ToolStripComboBox();
			toolStripBtnDelete = new ToolStripButton();
			toolStripBtnEdit = new ToolStripButton();
			toolStripBtnAdd = new ToolStripButton();
			_listView = new ListView();
			colName = new ColumnHeader();
			colIp = new ColumnHeader();
			colFilterRule = new ColumnHeader();
			toolStrip.SuspendLayout();
			SuspendLayout();
			// toolStrip
			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[] {
				toolStripLabelRadio,
				toolStripSeparatorRadio,
				toolStripLabelFilter,
				toolStripComboBoxFilter,
				toolStripSeparatorThreshold,
				toolStripLabelThreshold,
				toolStripComboBoxOperator,
				toolStripSeparatorValue,
				toolStripLabelValue,
				toolStripComboBoxValue,
				toolStripBtnDelete,
				toolStripBtnEdit,
				toolStripBtnAdd});
			toolStrip.Location = new Point(0, 0);
			toolStrip.Name = "toolStrip";
			toolStrip.Size = new Size(729, 25);
			toolStrip.TabIndex = 2;
			// toolStripLabelRadio
			toolStripLabelRadio.Name = "toolStripLabelRadio";
			toolStripLabelRadio.Size = new Size(106, 22);
			toolStripLabelRadio.Text = "Radio:                      ";
			// toolStripSeparatorRadio
			toolStripSeparatorRadio.Name = "toolStripSeparatorRadio";
			toolStripSeparatorRadio.Size = new Size(6, 25);
			// toolStripLabelFilter
			toolStripLabelFilter.Name = "toolStripLabelFilter";
			toolStripLabelFilter.Size = new Size(36, 22);
			toolStripLabelFilter.Text = "Filter:";
			// toolStripComboBoxFilter
			toolStripComboBoxFilter.DropDownStyle = ComboBoxStyle.DropDownList;
			toolStripComboBoxFilter.Items.AddRange(new object[] {
				"RSSI",
				"Voltage"});
			toolStripComboBoxFilter.Name = "toolStripComboBoxFilter";
			toolStripComboBoxFilter.Size = new Size(121, 25);
			toolStripComboBoxFilter.SelectedIndexChanged += new EventHandler(toolStripComboBoxFilter_SelectedIndexChanged);
			toolStripComboBoxFilter.Click += new EventHandler(toolStripComboBoxFilter_Click);
			// toolStripSeparatorThreshold
			toolStripSeparatorThreshold.Name = "toolStripSeparatorThreshold";
			toolStripSeparatorThreshold.Size = new Size(6, 25);
			// toolStripLabelThreshold
			toolStripLabelThreshold.Name = "toolStripLabelThreshold";
			toolStripLabelThreshold.Size = new Size(72, 22);
			toolStripLabelThreshold.Text = "   Threshold:";
			// toolStripComboBoxOperator
			toolStripComboBoxOperator.DropDownStyle = ComboBoxStyle.DropDownList;
			toolStripComboBoxOperator.Items.AddRange(new object[] {
				"<",
				">"});
			toolStripComboBoxOperator.Name = "toolStripComboBoxOperator";
			toolStripComboBoxOperator.Size = new Size(75, 25);
			toolStripComboBoxOperator.SelectedIndexChanged += new EventHandler(toolStripComboBoxOperator_SelectedIndexChanged);
			toolStripComboBoxOperator.Click += new EventHandler(toolStripComboBoxOperator_Click);
			// toolStripSeparatorValue
			toolStripSeparatorValue.Name = "toolStripSeparatorValue";
			toolStripSeparatorValue.Size = new Size(6, 25);
			// toolStripLabelValue
			toolStripLabelValue.Name = "toolStripLabelValue";
			toolStripLabelValue.Size = new Size(39, 22);
			toolStripLabelValue.Text = "Value:";
			// toolStripComboBoxValue
			toolStripComboBoxValue.DropDownStyle = ComboBoxStyle.DropDownList;
			toolStripComboBoxValue.Items.AddRange(new object[] {
				"-140dBm",
				"-130dBm",
				"-120dBm",
				"-110dBm",
				"-100dBm",
				"-80dBm",
				"-70dBm",
				"-50dBm",
				"-40dBm",
				"",
				"30V",
				"29V",
				"28V",
				"25V",
				"20V",
				"15V",
				"10V",
				"9V",
				"8V",
				"7V",
				"6V",
				"5V"});
			toolStripComboBoxValue.Name = "toolStripComboBoxValue";
			toolStripComboBoxValue.Size = new Size(121, 25);
			toolStripComboBoxValue.SelectedIndexChanged += new EventHandler(toolStripComboBoxValue_SelectedIndexChanged);
			toolStripComboBoxValue.Click += new EventHandler(toolStripComboBoxValue_Click);
			// toolStripBtnDelete
			toolStripBtnDelete.Alignment = ToolStripItemAlignment.Right;
			toolStripBtnDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripBtnDelete.Enabled = false;
			toolStripBtnDelete.Image = (Image)resources.GetObject("toolStripBtnDelete.Image");
			toolStripBtnDelete.ImageScaling = ToolStripItemImageScaling.None;
			toolStripBtnDelete.ImageTransparentColor = Color.Magenta;
			toolStripBtnDelete.Name = "toolStripBtnDelete";
			toolStripBtnDelete.Size = new Size(23, 22);
			toolStripBtnDelete.Text = "Delete Filter Rule";
			toolStripBtnDelete.Click += new EventHandler(toolStripBtnDelete_Click);
			// toolStripBtnEdit
			toolStripBtnEdit.Alignment = ToolStripItemAlignment.Right;
			toolStripBtnEdit.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripBtnEdit.Enabled = false;
			toolStripBtnEdit.Image = (Image)resources.GetObject("toolStripBtnEdit.Image");
			toolStripBtnEdit.ImageScaling = ToolStripItemImageScaling.None;
			toolStripBtnEdit.ImageTransparentColor = Color.Magenta;
			toolStripBtnEdit.Name = "toolStripBtnEdit";
			toolStripBtnEdit.Size = new Size(23, 22);
			toolStripBtnEdit.Text = "Edit Filter Rule";
			toolStripBtnEdit.Click += new EventHandler(toolStripBtnEdit_Click);
			// toolStripBtnAdd
			toolStripBtnAdd.Alignment = ToolStripItemAlignment.Right;
			toolStripBtnAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripBtnAdd.Enabled = false;
			toolStripBtnAdd.Image = (Image)resources.GetObject("toolStripBtnAdd.Image");
			toolStripBtnAdd.ImageScaling = ToolStripItemImageScaling.None;
			toolStripBtnAdd.ImageTransparentColor = Color.Magenta;
			toolStripBtnAdd.Name = "toolStripBtnAdd";
			toolStripBtnAdd.Size = new Size(23, 22);
			toolStripBtnAdd.Text = "Add Filter Rule";
			toolStripBtnAdd.Click += new EventHandler(toolStripBtnAdd_Click);
			// _listView
			_listView.Columns.AddRange(new ColumnHeader[] {
				colName,
				colIp,
				colFilterRule});
			_listView.Dock = DockStyle.Fill;
			_listView.GridLines = true;
			_listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_listView.Items.AddRange(new ListViewItem[] {
				listViewItem1});
			_listView.LabelEdit = true;
			_listView.Location = new Point(0, 25);
			_listView.MultiSelect = false;
			_listView.Name = "_listView";
			_listView.Size = new Size(729, 314);
			_listView.TabIndex = 3;
			_listView.UseCompatibleStateImageBehavior = false;
			_listView.View = View.Details;
			// colName
			colName.Text = "Radio";
			colName.Width = 100;
			// colIp
			colIp.Text = "Network";
			colIp.TextAlign = HorizontalAlignment.Center;
			colIp.Width = 100;
			// colFilterRule
			colFilterRule.Text = "Filter Rule";
			colFilterRule.TextAlign = HorizontalAlignment.Center;
			colFilterRule.Width = 377;
			// AlarmView
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_listView);
			Controls.Add(toolStrip);
			Name = "AlarmView";
			Size = new Size(729, 339);
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Adds one row with the radio as the main text and the network and rule as sub-items, and
		/// also records the rule in m_alarmFilterRules so the list and the rows stay in the same
		/// order. BeginUpdate and EndUpdate keep the list from redrawing partway through the
		/// change.
		/// </summary>
		private void AddFilterRules(string strRadio, string strNetwork, string strFileterRule)
			{
				_listView.BeginUpdate();
				ListViewItem item = new ListViewItem(strRadio, 0);
				item.ImageIndex = 0;
				item.SubItems.Add(strNetwork);
				item.SubItems.Add(strFileterRule);

				m_alarmFilterRules.Add(strFileterRule);

				_listView.Items.Add(item);

				_listView.EndUpdate();
			}

		/// <summary>
		/// Joins the filter, operator and value with a fixed prefix and a trailing period, and
		/// keeps the result in m_filterRule. For example, RSSI, &lt; and -100dBm give "FilterRule:
		/// RSSI&lt;-100dBm.".
		/// </summary>
		private string GenerateFilterRules(string strRadio, string strNetwork, string strFileter, string strOperator, string strValue)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("FilterRule: ").ToString();
			sb.Append(strFileter);
			sb.Append(strOperator);
			sb.Append(strValue);
			sb.Append(".");

			m_filterRule = sb.ToString();

			return m_filterRule;
		}

		/// <summary>
		/// Only shows prompts and does not block the add; toolStripBtnAdd_Click makes its own check
		/// and returns when a selection is missing.
		/// </summary>
		private void ValidateFilterRulesInput()
		{
			if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxFilter.SelectedItem)))
			{
				MessageBox.Show("Please select a filter from the Filter Dropdown list to generate filter rules!");

				if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxOperator.SelectedItem)))
				{
					MessageBox.Show("Please select a filter Operator from the Operator Dropdown list to generate filter rules!");
					if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxValue.SelectedItem)))
					{
						MessageBox.Show("Please select a filter Value from the Value Dropdown list to generate filter rules!");
					}
				}
			}
		}

		/// <summary>
		/// Warns only; the caller's own empty check is what stops the add.
		/// </summary>
		private void ValidateRadioInformation(string strRadio)
		{
			if (String.IsNullOrEmpty(strRadio))
			{
				MessageBox.Show("Invalid Radio Name has detected in the radio network!");

			}
		}
		private void ValidateNetworkInformation(string strNetwork)
		{
			if (String.IsNullOrEmpty(strNetwork))
			{
				MessageBox.Show("Invalid Network has detected in the radio network!");

			}
		
		}

		/// <summary>
		/// Index 0 (RSSI) and any other index load ten dBm steps from -140 to -50, and index 1
		/// (Voltage) loads twelve volt steps from 30V down to 5V. Clearing the items also drops the
		/// value selection, so m_Value is reset and the buttons stay disabled until a new value is
		/// picked.
		/// </summary>
		private void toolStripComboBoxFilter_SelectedIndexChanged(object sender, EventArgs e)
			{


				switch (toolStripComboBoxFilter.SelectedIndex)
				{
					case 0:
						toolStripComboBoxValue.Items.Clear();
						toolStripComboBoxValue.Items.Add("-140dBm");
						toolStripComboBoxValue.Items.Add("-130dBm");
						toolStripComboBoxValue.Items.Add("-120dBm");
						toolStripComboBoxValue.Items.Add("-110dBm");
						toolStripComboBoxValue.Items.Add("-100dBm");
						toolStripComboBoxValue.Items.Add("-90dBm");
						toolStripComboBoxValue.Items.Add("-80dBm");
						toolStripComboBoxValue.Items.Add("-70dBm");
						toolStripComboBoxValue.Items.Add("-60dBm");
						toolStripComboBoxValue.Items.Add("-50dBm");

						break;
					case 1:
						toolStripComboBoxValue.Items.Clear();
						toolStripComboBoxValue.Items.Add("30V");
						toolStripComboBoxValue.Items.Add("29V");
						toolStripComboBoxValue.Items.Add("28V");
						toolStripComboBoxValue.Items.Add("27V");
						toolStripComboBoxValue.Items.Add("25V");
						toolStripComboBoxValue.Items.Add("20V");
						toolStripComboBoxValue.Items.Add("15V");
						toolStripComboBoxValue.Items.Add("10V");
						toolStripComboBoxValue.Items.Add("9V");
						toolStripComboBoxValue.Items.Add("8V");
						toolStripComboBoxValue.Items.Add("6V");
						toolStripComboBoxValue.Items.Add("5V");
						break;
					default:
						toolStripComboBoxValue.Items.Clear();
						toolStripComboBoxValue.Items.Add("-140dBm");
						toolStripComboBoxValue.Items.Add("-130dBm");
						toolStripComboBoxValue.Items.Add("-120dBm");
						toolStripComboBoxValue.Items.Add("-110dBm");
						toolStripComboBoxValue.Items.Add("-100dBm");
						toolStripComboBoxValue.Items.Add("-90dBm");
						toolStripComboBoxValue.Items.Add("-80dBm");
						toolStripComboBoxValue.Items.Add("-70dBm");
						toolStripComboBoxValue.Items.Add("-60dBm");
						toolStripComboBoxValue.Items.Add("-50dBm");
						break;

				}
				m_Value = "";
				DisableImageButtons();
				UpdateFilterRule();
			}

		private void toolStripComboBoxOperator_SelectedIndexChanged(object sender, EventArgs e)
			{
				UpdateFilterOperator();
			}

		private void toolStripComboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
			{
				UpdateFilterRuleValue();
			}
		private void UpdateFilterRule()
			{
				// Starts m_Filter as a single space, which stays in place if no filter is
				// selected.
				m_Filter = " ";
				if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxFilter.SelectedItem)))
				{
					MessageBox.Show("Please select a filter name!");
				}
				else
				{
					m_Filter = toolStripComboBoxFilter.SelectedItem.ToString();
				}
			}

		private void EnableImageButtons()
			{
				toolStripBtnAdd.Enabled = true;
				toolStripBtnEdit.Enabled = true;
				toolStripBtnDelete.Enabled = true;
			
			}

		private void DisableImageButtons()
			{
				toolStripBtnAdd.Enabled = false;
				toolStripBtnEdit.Enabled = false;
				toolStripBtnDelete.Enabled = false;

			}
		private void UpdateFilterOperator()
			{
				if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxOperator.SelectedItem)))
				{
					MessageBox.Show("Please select a filter operator!");
				}
				else
				{
					m_Operator = toolStripComboBoxOperator.SelectedItem.ToString();
				}

			}
		/// <summary>
		/// Stores the value and enables the buttons only when the filter, operator and value
		/// drop-downs all have a selection. For example, with a filter and a value chosen but no
		/// operator, a message is shown and the buttons stay disabled.
		/// </summary>
		private void UpdateFilterRuleValue()
			{
				if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxValue.SelectedItem)))
				{
					MessageBox.Show("Please select a filter operator!");
				}
				else
				{
					if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxFilter.SelectedItem)) || String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxOperator.SelectedItem)) || String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxValue.SelectedItem)))
					{
						MessageBox.Show("Please select a filter rule value!");

					}
					else
					{
						m_Value = toolStripComboBoxValue.SelectedItem.ToString();
						EnableImageButtons();
					}
				}
			}

		/// <summary>
		/// Assigns fixed radio and network strings, runs the warnings, and then returns unless all
		/// three drop-downs have a selection and both strings are non-empty.
		/// </summary>
		private void toolStripBtnAdd_Click(object sender, EventArgs e)
			{
				ValidateFilterRulesInput();

				m_Radio = "VIPnnnn2";

				ValidateRadioInformation(m_Radio);

				m_Network = "Network0IP";

				ValidateNetworkInformation(m_Network);

				if (String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxFilter.SelectedItem)) || String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxOperator.SelectedItem)) || String.IsNullOrEmpty(Convert.ToString(toolStripComboBoxValue.SelectedItem)) || String.IsNullOrEmpty(m_Radio) || String.IsNullOrEmpty(m_Network))
				{
					return;
				}

				// Builds the rule text from the fields set by the selection handlers rather than
				// reading the drop-downs again, so those handlers must have run first.
				m_filterRule = GenerateFilterRules(m_Radio, m_Network, m_Filter, m_Operator, m_Value);

			   AddFilterRules(m_Radio, m_Network, m_filterRule);
			}

		private void toolStripBtnEdit_Click(object sender, EventArgs e)
			{

				_listView.Items.Find("abc",true);

				if (_listView.SelectedItems.Count > 0)
					{ 
					
					
					}



			}

		private void toolStripBtnDelete_Click(object sender, EventArgs e)
			{
			
			
			
			}


		private void toolStripComboBoxFilter_Click(object sender, EventArgs e)
		{
		
		}

		private void toolStripComboBoxOperator_Click(object sender, EventArgs e)
		{
		
		
		}

		private void toolStripComboBoxValue_Click(object sender, EventArgs e)
		{
		
		
		}
	}
}
