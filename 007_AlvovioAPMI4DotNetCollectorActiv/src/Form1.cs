/*
 * A Windows Forms console that connects over .NET Remoting TCP to a remote collector object and
 * sends it admin commands chosen from a combo box. Connect registers one named TCP channel and
 * builds a proxy from the host and port boxes. It then hands a fresh CollectorClient to the server
 * through RegisterExt. Both the proxy and that client sit in static fields that every handler
 * shares, and a null proxy means "not connected". Execute works only after a successful connect,
 * and Disconnect unregisters by the client's Id. Most commands have two forms: with the instance
 * box checked they call the overload taking txtInstance's text, otherwise the global one.
 */
namespace Alvovio.APM.I4DotNet.Collector.Activity.Control
{
	using System;
	using System.Drawing; 
	using System.Collections; 
	using System.ComponentModel; 
	using System.Windows.Forms;
	using Alvovio.APM.I4DotNet.Collector.Protocol; 
	using System.Runtime.Remoting; 
	using System.Runtime.Remoting.Channels; 	
	using System.Runtime.Remoting.Channels.Tcp;
	//enable imports for formatter, sink, channel info
	using System.Runtime.Serialization.Formatters;
	
	/// <summary>
	/// Basic WinForm example.
	/// </summary>
	public class Form1: System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.TextBox txtResults;
		private System.Windows.Forms.TextBox txtInput;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created anew on every connect attempt. Its Id is what Disconnect passes to
		/// UnregisterExt. Being static, it is shared by every Form1 in the process.
		/// </summary>
		private static CollectorClient colClient;
		private System.Windows.Forms.Button btnDisConnect;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.ComboBox cmbActions;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtInstance;
		/// <summary>
		/// Chooses between the global and the per-instance overload of each remote call. Handlers
		/// read this box's Checked state, never whether txtInstance is empty.
		/// </summary>
		private System.Windows.Forms.CheckBox cbInstance;
		
		/// <summary>
		/// The remoting proxy to the collector. Null means disconnected: connect, execute and the
		/// guard checks all rely on that. It is set in InitiateServerConnection and put back to
		/// null after a failed connect and after every disconnect, whether it succeeded or not.
		/// </summary>
		static ICollectorServerExtension colServer;
		
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose call, so designer components are
			// released there and not from the finalizer path.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.txtResults = new System.Windows.Forms.TextBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.lblDesc = new System.Windows.Forms.Label();
			this.cmbActions = new System.Windows.Forms.ComboBox();
			this.btnConnect = new System.Windows.Forms.Button();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btnDisConnect = new System.Windows.Forms.Button();
			this.btnExecute = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label5 = new System.Windows.Forms.Label();
			this.txtInstance = new System.Windows.Forms.TextBox();
			this.cbInstance = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// txtResults
			// 
			this.txtResults.Location = new System.Drawing.Point(16, 280);
			this.txtResults.Multiline = true;
			this.txtResults.Name = "txtResults";
			this.txtResults.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtResults.Size = new System.Drawing.Size(312, 280);
			this.txtResults.TabIndex = 0;
			this.txtResults.Text = "";
			// 
			// btnClear
			// 
			this.btnClear.BackColor = System.Drawing.Color.LightSteelBlue;
			this.btnClear.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(178)));
			this.btnClear.Location = new System.Drawing.Point(128, 568);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(72, 24);
			this.btnClear.TabIndex = 1;
			this.btnClear.Text = "clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// txtInput
			// 
			this.txtInput.Location = new System.Drawing.Point(56, 208);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(176, 20);
			this.txtInput.TabIndex = 2;
			this.txtInput.Text = "";
			// 
			// lblDesc
			// 
			this.lblDesc.Location = new System.Drawing.Point(24, 240);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(296, 32);
			this.lblDesc.TabIndex = 4;
			// 
			// cmbActions
			// 
			this.cmbActions.Items.AddRange(new object[] {
															"01-List App Domains",
															"02-List Instances ",
															"03-Flush",
															"04-Change Threshold",
															"05-Change SqlThreshold",
															"06-Get Threshold",
															"07-Get SqlThreshold",
															"08-Simulate Timeslice",
															"09-Refresh Xml Files",
															"10-Replay activity file",
															"11-Get Communication Mode",
															"12-Set Communication Mode",
															"13-Set Tracker Stub Mode",
															"14-Set Tracker I3 Logger",
															"15-Disable Tracker",
											"16-Threads In AppDomain"});
			this.cmbActions.Location = new System.Drawing.Point(16, 144);
			this.cmbActions.Name = "cmbActions";
			this.cmbActions.Size = new System.Drawing.Size(216, 21);
			this.cmbActions.TabIndex = 5;
			this.cmbActions.Text = "<choose your action>";
			this.cmbActions.SelectedIndexChanged += new System.EventHandler(this.cmbActions_SelectedIndexChanged);
			// 
			// btnConnect
			// 
			this.btnConnect.BackColor = System.Drawing.Color.Lime;
			this.btnConnect.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnConnect.Location = new System.Drawing.Point(208, 56);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(96, 23);
			this.btnConnect.TabIndex = 6;
			this.btnConnect.Text = "connect";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(88, 56);
			this.txtPort.MaxLength = 5;
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(104, 20);
			this.txtPort.TabIndex = 7;
			this.txtPort.Text = "20755";
			// 
			// txtHost
			// 
			this.txtHost.Location = new System.Drawing.Point(88, 88);
			this.txtHost.MaxLength = 256;
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(104, 20);
			this.txtHost.TabIndex = 8;
			this.txtHost.Text = "localhost";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.PowderBlue;
			this.label2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label2.Location = new System.Drawing.Point(48, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(32, 23);
			this.label2.TabIndex = 9;
			this.label2.Text = "port";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.PowderBlue;
			this.label3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.SystemColors.WindowText;
			this.label3.Location = new System.Drawing.Point(48, 88);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(40, 23);
			this.label3.TabIndex = 10;
			this.label3.Text = "host";
			// 
			// btnDisConnect
			// 
			this.btnDisConnect.BackColor = System.Drawing.Color.Tomato;
			this.btnDisConnect.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnDisConnect.Location = new System.Drawing.Point(208, 88);
			this.btnDisConnect.Name = "btnDisConnect";
			this.btnDisConnect.Size = new System.Drawing.Size(96, 23);
			this.btnDisConnect.TabIndex = 11;
			this.btnDisConnect.Text = "DisConnect";
			this.btnDisConnect.Click += new System.EventHandler(this.btnDisConnect_Click);
			// 
			// btnExecute
			// 
			this.btnExecute.BackColor = System.Drawing.Color.LawnGreen;
			this.btnExecute.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnExecute.Location = new System.Drawing.Point(240, 168);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(88, 40);
			this.btnExecute.TabIndex = 12;
			this.btnExecute.Text = "execute";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 208);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 23);
			this.label1.TabIndex = 13;
			this.label1.Text = "input";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(32, 8);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(296, 32);
			this.label4.TabIndex = 14;
			this.label4.Text = "Collector Access Client";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.PowderBlue;
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Location = new System.Drawing.Point(24, 48);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(296, 72);
			this.panel1.TabIndex = 15;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(40, 176);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(64, 23);
			this.label5.TabIndex = 17;
			this.label5.Text = "instance";
			// 
			// txtInstance
			// 
			this.txtInstance.Enabled = false;
			this.txtInstance.Location = new System.Drawing.Point(104, 176);
			this.txtInstance.Name = "txtInstance";
			this.txtInstance.Size = new System.Drawing.Size(128, 20);
			this.txtInstance.TabIndex = 16;
			this.txtInstance.Text = "";
			// 
			// cbInstance
			// 
			this.cbInstance.Location = new System.Drawing.Point(24, 176);
			this.cbInstance.Name = "cbInstance";
			this.cbInstance.Size = new System.Drawing.Size(16, 24);
			this.cbInstance.TabIndex = 18;
			this.cbInstance.CheckedChanged += new System.EventHandler(this.cbInstance_CheckedChanged);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.ClientSize = new System.Drawing.Size(344, 598);
			this.Controls.Add(this.cbInstance);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtInstance);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnExecute);
			this.Controls.Add(this.btnDisConnect);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtHost);
			this.Controls.Add(this.txtPort);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.cmbActions);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.txtResults);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "Collector Access Client";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Clears only the output log; connection state and the selected action are left as they
		/// are.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			txtResults.Text = "";
		}

		/// <summary>
		/// Guard against a second connect, then parse inputs, then set up the channel, proxy and
		/// registration. The two nested try blocks split the messages. Bad port text, or a failure
		/// building the client, reports an input problem. Anything failing from channel setup
		/// onward reports a connection failure.
		/// </summary>
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			// A second connect would replace colClient while the server still holds the old one,
			// so it is refused until Disconnect clears colServer.
			if (colServer != null)
			{
				txtResults.Text += "OUTPUT> Already connected to the collector ";
				txtResults.Text += System.Environment.NewLine;
				return;
			}
			
			int port = 0;
			String host = "unknown";
			try
			{
				// For example "20755" gives 20755, while "abc" or an empty box throws
				// FormatException. That lands in the outer catch, and colServer stays null.
				port = int.Parse(txtPort.Text);
				host = txtHost.Text;
				colClient = new CollectorClient(DateTime.Now.ToShortTimeString());
				try
				{			    
					// The channel is registered before the proxy exists, so the outgoing calls and
					// any incoming calls share the channel and its sink providers.
					InitClientConnection();
					InitiateServerConnection(host, port);
					// Activator.GetObject only builds a proxy without contacting the server. This
					// call is the first real network round trip, so an unreachable host or wrong
					// port fails here, and the catch below then undoes the proxy.
					colServer.RegisterExt(colClient);
					txtResults.Text += "OUTPUT> Connected to the collector ";
					txtResults.Text += System.Environment.NewLine;
				}
				catch (Exception ex)
				{
					// Resetting the proxy lets the guards in connect and execute treat the form as
					// disconnected, so the user can fix the host or port and try again.
					colServer = null;
					txtResults.Text += "OUTPUT> Failed connecting to the collector. ex:  " + ex.Message;
					txtResults.Text += System.Environment.NewLine;
				}
			}
			catch (Exception)
			{
				txtResults.Text += "OUTPUT> problem with input hostname and port ";
				txtResults.Text += System.Environment.NewLine;
                return;

			}			    
		}
		
		/// <summary>
		/// Sets up the process-wide channel once. ChannelServices rejects a second channel with the
		/// same name, so the lookup by name makes repeated connects after a disconnect reuse the
		/// first channel instead of throwing.
		/// </summary>
		private static void InitClientConnection()
		{
			// Setup the Sink providers - one for client, one for server communication
			if (ChannelServices.GetChannel("collectorConnection") == null)
			{
				// The client sink provider formats outgoing calls. The server sink provider lets
				// this process also accept incoming remoting calls on the same channel.
				BinaryClientFormatterSinkProvider clientSinkProv = 
					new BinaryClientFormatterSinkProvider();
				BinaryServerFormatterSinkProvider serverSinkProv = 
					new BinaryServerFormatterSinkProvider();
				// The filter level is set both on the provider and in the channel properties
				// below, so both places agree on the deserialization level.
				serverSinkProv.TypeFilterLevel = TypeFilterLevel.Low;
        
				//setup port projecties
				IDictionary props = new Hashtable();
				// With port 0 the operating system picks a free port, so several copies of this
				// form can listen on one machine without clashing.
				props["port"] = 0; //0 denotes dynamic assignment
				props["name"] = "collectorConnection"; //each channel must have unique name
				props["typeFilterLevel"] = TypeFilterLevel.Low;
        
				// Create the channel...
				TcpChannel channel = new TcpChannel(props, clientSinkProv, serverSinkProv);            
				// Register the channel
				ChannelServices.RegisterChannel(channel);
			}
		}
		private static void InitiateServerConnection(String host, int port)
		{
			colServer = (ICollectorServerExtension)Activator.GetObject
				(typeof( Alvovio.APM.I4DotNet.Collector.Protocol.ICollectorServerExtension), 
				string.Format("tcp://{0}:{1}/Collector", host, port));
		}		
		/// <summary>
		/// There is no null check. Without a prior connect, colServer or colClient is null, the
		/// call throws, and the catch reports a failed disconnect. The registered channel is not
		/// removed, so a later connect reuses it.
		/// </summary>
		private void btnDisConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				colServer.UnregisterExt(colClient.Id);
				//delete the object
				colServer = null;
				txtResults.Text += "OUTPUT> Left the collector ";
				txtResults.Text+= System.Environment.NewLine;
			}
			catch (Exception ex)
			{
				// Cleared even on failure, so a collector that has already gone away does not
				// leave the form stuck in the connected state.
				colServer = null;	
				txtResults.Text += "OUTPUT> Failed Disconnecting from the collector. ex: " + ex.Message;
				txtResults.Text += System.Environment.NewLine;
			}			
		}

		/// <summary>
		/// Each case has its own try, so a remote failure gets a command-specific message. The
		/// outer catch handles what happens before the switch, mainly parsing the action number.
		/// </summary>
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				if (colServer == null)
				{
					txtResults.Text += "OUTPUT> must connect to collector to execute actions";
					txtResults.Text += System.Environment.NewLine;
					return;
				}
				// The first two characters of the combo text pick the case. For example "04-Change
				// Threshold" gives "04" and then 4. The placeholder "<choose your action>" gives
				// "<c", which makes int.Parse throw, and the outer catch reports it.
				int action = int.Parse(cmbActions.Text.Substring(0,2));
				
				switch (action)
				{
					#region listAppDomains
					// Lists client names, either for the instance named in txtInstance or across
					// the whole collector.
					case 1 : try 
							 {
								if ( cbInstance.Checked )
								{
									String [] clients = colServer.ListClients(txtInstance.Text);
									txtResults.Text += "OUTPUT> number of clients for instance " + txtInstance.Text + " is : " + clients.Length;
									txtResults.Text += System.Environment.NewLine;
									for (int i=0; i<clients.Length; i++)
									{
										// Evaluated left to right, so i+1 is summed as numbers
										// before the string is joined. With i=0 the line reads "1>
										// " plus the name.
										txtResults.Text +=  i+1 + "> " + clients[i];
										txtResults.Text += System.Environment.NewLine;
									}
								}
								else
								{
									String [] clients = colServer.ListClients();
									txtResults.Text += "OUTPUT> number of clients is : " + clients.Length;
									txtResults.Text += System.Environment.NewLine;
									for (int i=0; i<clients.Length; i++)
									{
										txtResults.Text +=  i+1 + "> " + clients[i];
										txtResults.Text += System.Environment.NewLine;
									}
								}
					        }
							catch (Exception ex)
							{
								txtResults.Text += "OUTPUT> Failure listing clients . ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							}							
							break;
					#endregion listAppDomains
						
					#region listInstances
					// Instances come back as an ArrayList and each entry is shown through its
					// ToString.
					case 2 : try 
							 {
									//get instances from collector
									ArrayList instances = colServer.ListInstances();
									txtResults.Text += "OUTPUT> number of connected instances is:" + instances.Count;
									txtResults.Text += System.Environment.NewLine;
									for (int i=0; i<instances.Count; i++)
									{
										txtResults.Text +=  i+1 + "> " + instances[i].ToString();
										txtResults.Text += System.Environment.NewLine;
									}
							 }
							catch (Exception ex)
							{
								txtResults.Text += "OUTPUT> Failure listing instances. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							}
							break;
                    #endregion listInstances

					#region flush
					// Flush goes to one instance when the box is checked, otherwise to all
					// clients. The line break after the message is shared by both branches.
					case 3 : try 
							 {
								 if ( cbInstance.Checked )
								 {
									 //flush items from collector
									 colServer.Flush(txtInstance.Text);
									 txtResults.Text += "OUTPUT> " + txtInstance.Text + " flushed successfully";
								 }
								 else
								 {
									 //flush items from collector
									 colServer.Flush();
									 txtResults.Text += "OUTPUT> all clients flushed successfully";
								 }
									txtResults.Text += System.Environment.NewLine;
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure flushing. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;

							 }
							 break;
					#endregion flush
					
					#region changeThreshold
					// txtInput must parse as an int. For example "500" is sent as 500, while "5.5"
					// or empty text throws FormatException, which this case's catch reports as
					// "check input". No range is checked on this side.
					case 4 : try 
							 {
								 if ( cbInstance.Checked )
								 {
									 //change threshold to the new numer from text box
									colServer.SetThreshold(int.Parse(txtInput.Text), txtInstance.Text);		
									txtResults.Text += "OUTPUT> TBD - Threshold changed to " + txtInput.Text + " for instance " + txtInstance.Text;
								 }
								 else 
								 {
									//change threshold to the new number from text box
									colServer.SetThreshold(int.Parse(txtInput.Text));	
									txtResults.Text += "OUTPUT> Threshold changed";
								 }
								 txtResults.Text += System.Environment.NewLine;
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;

							 }
							 break;
					#endregion changeThreshold
					
					#region changeSqlThreshold
					// Same parsing and instance choice as case 4, sent to the SQL threshold setter
					// instead.
					case 5 : try 
							 {
								 if ( cbInstance.Checked )
								 {
									 //change sqlThreshold to the new numer from text box
									 colServer.SetSqlThreshold(int.Parse(txtInput.Text), txtInstance.Text);		
									 txtResults.Text += "OUTPUT> TBD - SqlThreshold changed to " + txtInput.Text + " for instance " + txtInstance.Text;
								 }
								 else 
								 {
									 //change sqlThreshold to the new number from text box
									 colServer.SetSqlThreshold(int.Parse(txtInput.Text));	
									 txtResults.Text += "OUTPUT> sqlThreshold changed";
								 }
									txtResults.Text += System.Environment.NewLine;
							}
							catch (Exception ex)
							{
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;

							}
							break;
					#endregion changeSqlThreshold
					
					#region getThreshold
					// Gets the client list first, then asks for each client's threshold one at a
					// time.
					case 6 : try 
							 {
								 if ( cbInstance.Checked )
								 {
									 //get the threshold from collector
									 String [] clients = colServer.ListClients(txtInstance.Text);
									 for (int i=0 ; i<clients.Length; i++)
									 {
										 // The inner try keeps one failing client from hiding the
										 // rest: its error is logged and the loop goes on. A
										 // failure of ListClients itself reaches the outer catch
										 // of this case.
										 try 
										 {
											long threshold = colServer.GetThreshold(clients[i]);
											txtResults.Text += "OUTPUT>> Threshold for " + clients[i] + " is " + threshold;
											txtResults.Text += System.Environment.NewLine;
										 }
										 catch (Exception ex)
										 {
											txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										 }
									 }
								 }
								 else
								 {
									 //get the threshold from collector
									 String [] clients = colServer.ListClients();
									 for (int i=0 ; i<clients.Length; i++)
									 {
										 try 
										 {
											long threshold = colServer.GetThreshold(clients[i]);
											txtResults.Text += "OUTPUT>> Threshold for " + clients[i] + " is " + threshold;
											txtResults.Text += System.Environment.NewLine;
										 }
										 catch (Exception ex)
										 {
											txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										 }
									 }
								 }
							 }
							 catch (Exception ex)
							 {
								 txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
								 txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion getthreshold
					
					#region getSqlthreshold
					// Same shape as case 6, but reads each client's SQL threshold.
					case 7		: try 
							 {
								 if ( cbInstance.Checked )
								 {
									//get the sql threshold from collector
									String [] clients = colServer.ListClients(txtInstance.Text);
									for (int i=0 ; i<clients.Length; i++)
									{
										try 
										{
											long threshold = colServer.GetSqlThreshold(clients[i]);
											txtResults.Text += "OUTPUT>> SqlThreshold for " + clients[i] + " is " + threshold;
											txtResults.Text += System.Environment.NewLine;
										}
										catch (Exception ex)
										{
											txtResults.Text += "OUTPUT> Failure to get sql thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										}
									}
								}
								 else
								 {
									//get the sql threshold from collector
									String [] clients = colServer.ListClients();
									for (int i=0 ; i<clients.Length; i++)
									{
										try 
										{
											long threshold = colServer.GetSqlThreshold(clients[i]);
											txtResults.Text += "OUTPUT>> SqlThreshold for " + clients[i] + " is " + threshold;
											txtResults.Text += System.Environment.NewLine;
										}
										catch (Exception ex)
										{
											txtResults.Text += "OUTPUT> Failure to get sql thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										}
									}
								}
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to get sqlThresholds. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion getSqlthreshold
					
					#region simulateTimeslice
					// Takes no input and makes one remote call, with no instance form.
					case 8		: try 
							 {
								colServer.SimulateTimeslice();
								txtResults.Text += "OUTPUT> timeslice was simulated";
								txtResults.Text += System.Environment.NewLine;
								 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to simulate timeslice. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion simulateTimeslice						  
					
					#region refreshXmlFiles
					// Takes no input and has no instance form either.
					case 9		: try 
							 {					
								//refresh the servers xml file					
								colServer.Refresh();
								txtResults.Text += "OUTPUT> Collector XML files are refreshed";
								txtResults.Text += System.Environment.NewLine;
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to refresh xml files. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion refreshXmlFiles
					
					#region replayFile
					// The text in txtInput is sent as-is as the file name. Nothing here checks it,
					// so an empty or wrong name is reported only by whatever the remote call
					// throws.
					case 10		: try 
							 {					
								//replay activity file					
								colServer.Replay(txtInput.Text);
								txtResults.Text += "OUTPUT> replaying activity file " + txtInput.Text + " successful";
								txtResults.Text += System.Environment.NewLine;
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to replay file. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion replayFile
					
					#region getCommunicationMode
					// Asks each listed client for its mode. True is shown as "ASync" and false as
					// "Sync", and each client has its own try as in case 6.
					case 11		: try 
							 {
								 if ( cbInstance.Checked )
								 {
									String [] clients = colServer.ListClients(txtInstance.Text);
									for (int i=0 ; i<clients.Length; i++)
									{
										try 
										{
											bool isAsync = colServer.GetIsASync(clients[i]);
											if (isAsync)
											{
												txtResults.Text += "OUTPUT>> " + clients[i] + " works ASync";
											}
											else
											{
												txtResults.Text += "OUTPUT>> " + clients[i] + " works Sync";
											}
											txtResults.Text += System.Environment.NewLine;
										}
										catch (Exception ex)
										{
											txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										}
									}
								 }
								 else
								 {
										//get the communication mode from the collector
									String [] clients = colServer.ListClients();
									for (int i=0 ; i<clients.Length; i++)
									{
										try 
										{
											bool isAsync = colServer.GetIsASync(clients[i]);
											if (isAsync)
											{
												txtResults.Text += "OUTPUT>> " + clients[i] + " works ASync";
											}
											else
											{
												txtResults.Text += "OUTPUT>> " + clients[i] + " works Sync";
											}
											txtResults.Text += System.Environment.NewLine;
										}
										catch (Exception ex)
										{
											txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
										}
									}
								}
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to get communication mode. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion getCommunicationMode
					
					#region setCommunicationMode
					case 12		: try 
							 {					
								//change communication mode						
								  bool value = Boolean.Parse(txtInput.Text);
								  if ( cbInstance.Checked )
								  {
									 colServer.SetAsync(value, txtInstance.Text);
									 if(value)
									 {
										txtResults.Text += "OUTPUT> Communication set to ASync for instance " + txtInstance.Text;
									 }
									 else
									 {
										txtResults.Text += "OUTPUT> Communication set to Sync for instance " + txtInstance.Text;
									 }
									 txtResults.Text += System.Environment.NewLine;
								  }
								  else
								  {
									  colServer.SetAsync(value);
									  if(value)
									  {
										txtResults.Text += "OUTPUT> Communication set to ASync";
									  }
									  else
									  {
										  txtResults.Text += "OUTPUT> Communication set to Sync";
									  }
										txtResults.Text += System.Environment.NewLine;
								   }
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion setCommunicationMode
					
					#region enableStubMode
					// Same true/false input and instance choice as case 12. Here true turns stub
					// mode on.
					case 13		: try 
							 {					
								//change tracker stub mode						
								  bool value = Boolean.Parse(txtInput.Text);
								  if ( cbInstance.Checked )
								  {
									colServer.EnableTrackerStubMode(value, txtInstance.Text);
									if ( value )
									{
										txtResults.Text += "OUTPUT> Stub mode enabled on instance " + txtInstance.Text;
									}
									else
									{
										txtResults.Text += "OUTPUT> Stub mode disabled on instance " + txtInstance.Text;
									}
							 		txtResults.Text += System.Environment.NewLine;
								  }
								  else
								  {
									  colServer.EnableTrackerStubMode(value);
									  if(value)
									  {
										txtResults.Text += "OUTPUT> Stub mode enabled";
									  }
									  else
									  {
										  txtResults.Text += "OUTPUT> Stub mode disabled";
									  }
									txtResults.Text += System.Environment.NewLine;
								   }
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion enableStubMode
					
					#region enableTrackerLogger
					// Same pattern as case 13, applied to the tracker logger.
					case 14		: try 
							 {					
								//change tracker logger						
								  bool value = Boolean.Parse(txtInput.Text);
								  if ( cbInstance.Checked )
								  {
									colServer.EnableTrackerLogger(value, txtInstance.Text);
									if ( value )
									{
										txtResults.Text += "OUTPUT> Logger enabled on instance " + txtInstance.Text;
									}
									else
									{
										txtResults.Text += "OUTPUT> Logger disabled on instance " + txtInstance.Text;
									}
									txtResults.Text += System.Environment.NewLine;
							 	  }
								  else
								  {
									  colServer.EnableTrackerLogger(value);
									  if(value)
									  {
										txtResults.Text += "OUTPUT> Logger enabled";
									  }
									  else
									  {
										  txtResults.Text += "OUTPUT> Logger disabled";
									  }
									txtResults.Text += System.Environment.NewLine;
								   }
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion enableTrackerLogger
					
					#region disableTracker
					// The flag has the opposite sense to cases 12 to 14: entering true disables
					// the tracker, and false enables it again.
					case 15		: try 
							 {					
								//disable or enable the tracker						
								  bool value = Boolean.Parse(txtInput.Text);
								  if ( cbInstance.Checked )
								  {
									colServer.DisableTracker(value, txtInstance.Text);
									if ( value )
									{
										txtResults.Text += "OUTPUT> Tracker disabled on instance " + txtInstance.Text;
									}
									else
									{
										txtResults.Text += "OUTPUT> Tracker enabled on instance " + txtInstance.Text;
									}
									txtResults.Text += System.Environment.NewLine;
								  }
								  else
								  {
									  colServer.DisableTracker(value);
									  if(value)
									  {
										txtResults.Text += "OUTPUT> Tracker disabled";
									  }
									  else
									  {
										  txtResults.Text += "OUTPUT> Tracker enabled";
									  }
									txtResults.Text += System.Environment.NewLine;
								   }
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure - check input. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion disableTracker
					
					#region listThreadsConnectedToAppDomain
					// This action needs the instance box checked, and its text is sent as the
					// AppDomain id. Unchecked, it only logs a prompt and makes no remote call.
					case 16		: try 
							 {					
								//get list of threads connected to an appDomain						
								if ( cbInstance.Checked )
								{
									try
									{
										ArrayList threads = colServer.ListThreadsConnectedToAppDomain(txtInstance.Text);
										txtResults.Text += "OUTPUT>> Threads connected to the appDomain:";
										txtResults.Text += System.Environment.NewLine;
										for (int i=0;i<threads.Count;i++)
										{
											// Thread entries go on one line, each followed by a
											// space, and a single line break comes after the whole
											// list.
											txtResults.Text += threads[i] + " ";
										}
										txtResults.Text += System.Environment.NewLine;
									}															
									catch (Exception ex)
									{
											txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
											txtResults.Text += System.Environment.NewLine;
									}
									
								}
								else
								{
									txtResults.Text += "OUTPUT> Specify the AppDomain Id";
									txtResults.Text += System.Environment.NewLine;									
								}
							 }
							 catch (Exception ex)
							 {
								txtResults.Text += "OUTPUT> Failure to get thresholds. ex: " + ex.Message;
								txtResults.Text += System.Environment.NewLine;
							 }
							 break;
					#endregion listThreadsConnectedToAppDomain				  
				}
								
			}
			catch (Exception ex)
			{
				// This is reached mainly by a bad action prefix. Remote failures are caught inside
				// each case first.
				txtResults.Text += "OUTPUT> Failure - check execution input. ex: " + ex.Message;
				txtResults.Text += System.Environment.NewLine;
			}

		}

		/// <summary>
		/// Turns txtInput on only for actions that read it, which are 4, 5, 10 and 12 to 16, and
		/// shows a hint in lblDesc. The number comes from the same two-character prefix as in
		/// btnExecute_Click.
		/// </summary>
		private void cmbActions_SelectedIndexChanged(object sender, System.EventArgs e)
		{	
			int action = int.Parse(cmbActions.Text.Substring(0,2));
			
			switch (action)
			{
				#region listAppDomains
				case 1		: txtInput.Enabled = false;
					lblDesc.Text = "list all App Domains connected to collector";				  
					break;
				#endregion listAppDomains
					
				#region listInstances
				case 2		: txtInput.Enabled = false;
					lblDesc.Text = "list all instances connected to collector";				  
					break;
				#endregion listInstances
					
				#region flush
				case 3		: txtInput.Enabled = false;
					lblDesc.Text = "flushing clients information (can be performed for instance)";				  
					break;
				#endregion flush
					
				#region changeThreshold
				case 4		: txtInput.Enabled = true;
					lblDesc.Text = "fill in the new threshold (can be performed for instance)";
					break;
				#endregion changeThreshold
					
				#region changeSqlThreshold
				case 5		: txtInput.Enabled = true;
					lblDesc.Text = "fill in the new sqlThreshold (can be performed for instance)";				  
					break;
				#endregion changeSqlThreshold						
					
				#region getThreshold
				case 6		: txtInput.Enabled = false;
					lblDesc.Text = "enable clients (can be performed for instance)";
					break;
				#endregion getThreshold

				#region getSqlThreshold
				case 7		: txtInput.Enabled = false;
					lblDesc.Text = "disable clients (can be performed for instance)";				  
					break;
				#endregion getSqlThreshold
					
				#region simulateTimeslice
				case 8		: txtInput.Enabled = false;
					lblDesc.Text = "simulating timeslice at collector";				  
					break;
				#endregion simulateTimeslice						  
					
				#region refreshXmlFiles
				case 9		: txtInput.Enabled = false;
					lblDesc.Text = "refreshing collector XML files";				  
					break;
				#endregion refreshXmlFiles
					
				#region replayFile
				case 10		: txtInput.Enabled = true;
					lblDesc.Text = "replaying activity file - enter filename";
					break;
				#endregion replayFile

				#region getCommunicationMode
				case 11		: txtInput.Enabled = false;
					lblDesc.Text = "get communication mode";
					break;
				#endregion getCommunicationMode
					
				#region setCommunicationMode
				case 12		: txtInput.Enabled = true;
					lblDesc.Text = "set communication mode - enter true for Async and false for Sync";
					break;
				#endregion setCommunicationMode
				
				#region setStubMode
				case 13		: txtInput.Enabled = true;
					lblDesc.Text = "set tracker stub mode - enter true for Stub mode on and false for off(can be performed for instance)";
					break;
				#endregion setStubMode
				
				#region setLogger
				case 14		: txtInput.Enabled = true;
					lblDesc.Text = "set tracker logger - enter true for logger on and false for off(can be performed for instance)";				  
					break;
				#endregion setLogger
					
				#region disableTracker
				case 15		: txtInput.Enabled = true;
					lblDesc.Text = "Disable/Enable tracker - will stop all i3 reporting (can be performed for instance)";
					break;
				#endregion disableTracker

				#region listThreadsConnectedToAppDomain
				case 16		: txtInput.Enabled = true;
					lblDesc.Text = "Get list of threads connected to an AppDomain - Please supply appDomain id in the instance box";
					break;
				#endregion listThreadsConnectedToAppDomain
			}
		}

		/// <summary>
		/// Unchecking also clears the text, so turning the box back on starts empty. The command
		/// handlers still decide by Checked alone.
		/// </summary>
		private void cbInstance_CheckedChanged(object sender, System.EventArgs e)
		{
			if (cbInstance.Checked)
			{
				txtInstance.Enabled = true;
			}
			else
			{
				txtInstance.Text = "";
				txtInstance.Enabled = false;
			}
		}
	}
}
