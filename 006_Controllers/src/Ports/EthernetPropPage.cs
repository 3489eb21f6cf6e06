/*
 * A property page for editing an Ethernet port instance. InitPage reads the main and redundancy
 * addresses, the computer addresses, the timeout, the base port and the enabled protocols from the
 * host object's instance into text boxes and a checked list. TextChanged handlers validate each
 * box, show an error icon and mark the page dirty only when the text parses. ApplyChanges parses
 * the boxes back into the instance and rebuilds its protocol array from the checked items.
 * InitPage must run first, because it sets _instance and sizes _protocolInstances.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Globalization;

using AlvaVio.Library;
using SelbeLia.Common;
using SelbeLia.Common.PropPage;

namespace Controllers.Ports
{
	[System.Runtime.InteropServices.Guid("52A6AA54-9AAB-48cc-9AF1-6CE72F339839")]
	[System.Runtime.InteropServices.ComVisible(true)]
	[PropPageAttribute("Настройки")]
	[HelpTopic(30313)]
	public class EthernetPropPage : MSPropPage
	{
		private EthernetInstance _instance;
		/// <summary>
		/// Parallel to checkedListProtocols.Items by index; a slot holds the instance already
		/// attached to the port, or null until ApplyChanges creates one.
		/// </summary>
		private ProtocolInstance[] _protocolInstances;
		private System.Windows.Forms.CheckedListBox checkedListProtocols;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox _timeout;
		private System.Windows.Forms.ErrorProvider _timeoutErrorProvider;
		private System.Windows.Forms.TextBox ipAddressTextBox1;
		private System.Windows.Forms.ErrorProvider _ipAddressErrorProvider;
		private System.Windows.Forms.TextBox _reserveIP;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox _compIP;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox _redundantIPTextBox;
		private System.Windows.Forms.Label label6;
		private TextBox textBoxIPPort;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EthernetPropPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkedListProtocols = new System.Windows.Forms.CheckedListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._timeout = new System.Windows.Forms.TextBox();
			this._timeoutErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.ipAddressTextBox1 = new System.Windows.Forms.TextBox();
			this._ipAddressErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._reserveIP = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._compIP = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this._redundantIPTextBox = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxIPPort = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._timeoutErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._ipAddressErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// checkedListProtocols
			// 
			this.checkedListProtocols.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListProtocols.Location = new System.Drawing.Point(3, 18);
			this.checkedListProtocols.Name = "checkedListProtocols";
			this.checkedListProtocols.Size = new System.Drawing.Size(346, 89);
			this.checkedListProtocols.TabIndex = 2;
			this.checkedListProtocols.ThreeDCheckBoxes = true;
			this.checkedListProtocols.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListProtocols_ItemCheck);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkedListProtocols);
			this.groupBox1.Location = new System.Drawing.Point(8, 168);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(352, 112);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Протоколы";
			// 
			// _timeout
			// 
			this._timeout.Location = new System.Drawing.Point(110, 133);
			this._timeout.Name = "_timeout";
			this._timeout.Size = new System.Drawing.Size(72, 20);
			this._timeout.TabIndex = 5;
			this._timeout.TextChanged += new System.EventHandler(this._timeout_TextChanged);
			this._timeout.Validated += new System.EventHandler(this._timeout_Validated);
			// 
			// _timeoutErrorProvider
			// 
			this._timeoutErrorProvider.ContainerControl = this;
			// 
			// ipAddressTextBox1
			// 
			this.ipAddressTextBox1.Location = new System.Drawing.Point(280, 8);
			this.ipAddressTextBox1.Name = "ipAddressTextBox1";
			this.ipAddressTextBox1.Size = new System.Drawing.Size(120, 20);
			this.ipAddressTextBox1.TabIndex = 5;
			this.ipAddressTextBox1.TextChanged += new System.EventHandler(this.ipAddressTextBox1_TextChanged);
			this.ipAddressTextBox1.Validated += new System.EventHandler(this.ipAddressTextBox1_Validated);
			// 
			// _ipAddressErrorProvider
			// 
			this._ipAddressErrorProvider.ContainerControl = this;
			// 
			// _reserveIP
			// 
			this._reserveIP.Location = new System.Drawing.Point(280, 40);
			this._reserveIP.Name = "_reserveIP";
			this._reserveIP.Size = new System.Drawing.Size(120, 20);
			this._reserveIP.TabIndex = 7;
			this._reserveIP.TextChanged += new System.EventHandler(this.ipAddressTextBox1_TextChanged);
			this._reserveIP.Validated += new System.EventHandler(this.ipAddressTextBox1_Validated);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 136);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 24);
			this.label1.TabIndex = 11;
			this.label1.Text = "Тайм-аут (мс):";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 23);
			this.label2.TabIndex = 12;
			this.label2.Text = "IP-адрес узла 2:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 23);
			this.label3.TabIndex = 13;
			this.label3.Text = "IP-адрес узла 1:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(152, 23);
			this.label4.TabIndex = 15;
			this.label4.Text = "IP-адрес  компьютера:";
			// 
			// _compIP
			// 
			this._compIP.Location = new System.Drawing.Point(280, 72);
			this._compIP.Name = "_compIP";
			this._compIP.Size = new System.Drawing.Size(120, 20);
			this._compIP.TabIndex = 14;
			this._compIP.TextChanged += new System.EventHandler(this.ipAddressTextBox1_TextChanged);
			this._compIP.Validated += new System.EventHandler(this.ipAddressTextBox1_Validated);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 104);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(224, 23);
			this.label5.TabIndex = 17;
			this.label5.Text = "IP-адрес резервного  компьютера:";
			// 
			// _redundantIPTextBox
			// 
			this._redundantIPTextBox.Location = new System.Drawing.Point(280, 104);
			this._redundantIPTextBox.Name = "_redundantIPTextBox";
			this._redundantIPTextBox.Size = new System.Drawing.Size(120, 20);
			this._redundantIPTextBox.TabIndex = 16;
			this._redundantIPTextBox.TextChanged += new System.EventHandler(this.ipAddressTextBox1_TextChanged);
			this._redundantIPTextBox.Validated += new System.EventHandler(this.ipAddressTextBox1_Validated);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(222, 136);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 24);
			this.label6.TabIndex = 11;
			this.label6.Text = "Базовый IP порт:";
			// 
			// textBoxIPPort
			// 
			this.textBoxIPPort.Location = new System.Drawing.Point(324, 133);
			this.textBoxIPPort.Name = "textBoxIPPort";
			this.textBoxIPPort.Size = new System.Drawing.Size(76, 20);
			this.textBoxIPPort.TabIndex = 5;
			this.textBoxIPPort.TextChanged += new System.EventHandler(this.textBoxIPPort_TextChanged);
			this.textBoxIPPort.Validated += new System.EventHandler(this.textBoxIPPort_Validated);
			// 
			// EthernetPropPage
			// 
			this.Controls.Add(this.label5);
			this.Controls.Add(this._redundantIPTextBox);
			this.Controls.Add(this.label4);
			this.Controls.Add(this._compIP);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.textBoxIPPort);
			this.Controls.Add(this._timeout);
			this.Controls.Add(this.ipAddressTextBox1);
			this.Controls.Add(this._reserveIP);
			this.Name = "EthernetPropPage";
			this.Size = new System.Drawing.Size(560, 312);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._timeoutErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._ipAddressErrorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		protected override void InitPage()
		{
			base.InitPage ();
			// Assumes the page's object is a CompositeHostObject wrapping an EthernetInstance;
			// otherwise the cast throws.
			_instance = (EthernetInstance) ((FB.TreeStruct.CompositeHostObject) _object).Instance;

			this.ipAddressTextBox1.Text = _instance.MainIPAddress.ToString();
			this._reserveIP.Text = _instance.RedundancyIPAddress.ToString();
			this._timeout.Text = _instance.Timeout.ToString();
			this._compIP.Text = _instance.CompIP.ToString();
			this._redundantIPTextBox.Text = _instance.RedundantCompIP.ToString();
			this.textBoxIPPort.Text = _instance.UDPRemotePort.ToString( CultureInfo.InvariantCulture);

			checkedListProtocols.Items.AddRange(((PortType)_instance.Type).ProtocolsCollection.Protocols);
			// Sized after AddRange so every list index has a matching slot.
			_protocolInstances=new ProtocolInstance[checkedListProtocols.Items.Count];
			foreach(ProtocolInstance pi in _instance.ProtocolInstances)
			{
				// IndexOf matches the instance's protocol against the port type's collection by
				// Equals; a protocol absent from that collection aborts page setup rather than
				// being silently dropped.
				int i=checkedListProtocols.Items.IndexOf(pi.Protocol);
				if(i<0)
					throw new InvalidOperationException("Не найден тип протокола "+pi.Protocol.ToString());
				_protocolInstances[i]=pi;
				// Raises ItemCheck, which calls SetDirtyIfInit.
				checkedListProtocols.SetItemChecked(i,true);
			}
			// In runtime mode the address boxes, protocol list and timeout are locked; the base
			// port box is not.
			if(InRuntime)
			{
				ipAddressTextBox1.ReadOnly=true;
				_reserveIP.ReadOnly=true;
                _compIP.ReadOnly = true;
                _redundantIPTextBox.ReadOnly = true;
				checkedListProtocols.Enabled=false;
				this._timeout.Enabled=false;
			}
		}
		protected override void ApplyChanges()
		{
			base.ApplyChanges ();
			// IPAddress.Parse and int.Parse throw on bad text; the validation handlers only show
			// error icons and do not block this method.
			_instance.MainIPAddress=IPAddress.Parse(ipAddressTextBox1.Text);
			_instance.RedundancyIPAddress=IPAddress.Parse(_reserveIP.Text);
            _instance.CompIP = IPAddress.Parse(_compIP.Text);
            _instance.RedundantCompIP = IPAddress.Parse(_redundantIPTextBox.Text);
			_instance.Timeout=int.Parse(_timeout.Text);
            _instance.UDPRemotePort = int.Parse(textBoxIPPort.Text);
            ArrayList arrayList = new ArrayList();
			// CheckedIndices comes in ascending order, so the new array follows list order;
			// unchecked slots keep their instance, so rechecking one reuses it.
			foreach(int ci in checkedListProtocols.CheckedIndices)
			{
				if(_protocolInstances[ci]==null)
				{
					// Created lazily for a newly checked protocol and linked to this port and its
					// type's protocol collection.
					_protocolInstances[ci]=((Protocol)checkedListProtocols.Items[ci]).CreateInstance();
					_protocolInstances[ci].PortInstance=_instance;
					_protocolInstances[ci].ProtocolsCollection=((PortType)_instance.Type).ProtocolsCollection;
				}
				arrayList.Add(_protocolInstances[ci]);
			}
			_instance.ProtocolInstances=(ProtocolInstance[])arrayList.ToArray(typeof(ProtocolInstance));
		}

		private void checkedListProtocols_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			SetDirtyIfInit();
		}
	

		private bool TimeoutValidate()
		{
			try
			{
				int i=int.Parse(_timeout.Text);
				// For example "0" or "1000001" fail here, "500" passes; this throw, like a
				// FormatException or OverflowException from Parse, lands in the catch below.
				if(i<1 || i>1000000)
					throw new Exception("Должно быть от 1 до 1000000");
				_timeoutErrorProvider.SetError(_timeout,"");
				return true;
			}
			catch
			{
				_timeoutErrorProvider.SetError(_timeout,"Целое от 1 до 1000000");
				return false;
			}
		}
		private bool IpAddressValidate(TextBox ipAddressTextBox)
		{
			IPAddress ip;
			// TryParse accepts both IPv4 and IPv6 text.
			if(IPAddress.TryParse(ipAddressTextBox.Text,out ip))
			{
				_ipAddressErrorProvider.SetError(ipAddressTextBox,"");
				return true;
			}
			else
			{
				_ipAddressErrorProvider.SetError(ipAddressTextBox,"Неправильно указан IP");
				return false;
			}
		}

		private void _timeout_TextChanged(object sender, System.EventArgs e)
		{
			if(TimeoutValidate())
				SetDirtyIfInit();
		}

		private void _timeout_Validated(object sender, System.EventArgs e)
		{
			TimeoutValidate();
		}

		private bool PortValidate()
		{
			int port;
			// Any int passes, including zero or negative values; the error icon uses the timeout's
			// provider.
			if(int.TryParse(textBoxIPPort.Text,out port))
			{
				_timeoutErrorProvider.SetError(textBoxIPPort,"");
				return true;
			}
			_timeoutErrorProvider.SetError(textBoxIPPort,"Должно быть целое число");
			return false;
		}

		private void textBoxIPPort_TextChanged(object sender, System.EventArgs e)
		{
			if(PortValidate())
				SetDirtyIfInit();
		}

		private void textBoxIPPort_Validated(object sender, System.EventArgs e)
		{
			PortValidate();
		}

		/// <summary>
		/// Shared by all four address boxes; sender tells which box to check and flag.
		/// </summary>
		private void ipAddressTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			if(IpAddressValidate((TextBox)sender))
				SetDirtyIfInit();
		}
	   
		/// <summary>
		/// Re-checks when focus leaves so the icon reflects the final text.
		/// </summary>
		private void ipAddressTextBox1_Validated(object sender, System.EventArgs e)
		{
			IpAddressValidate((TextBox)sender);
		}
	}
}
