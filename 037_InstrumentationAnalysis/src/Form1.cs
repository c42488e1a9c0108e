/*
 * Reads a tab-separated log of method events and lists the classes and methods whose calls stayed
 * within a time limit and occurred at least a given number of times, as indented XML-style text.
 * With no arguments it runs as a window; with arguments it runs once from the command line. Both
 * paths share the same sequence: openFile sets the stream and reader, then parseFile reads them.
 * parseFile reads the thresholds from the two text boxes, and it always closes the reader and sets
 * it to null at the end, so a file must be opened again before each run.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
namespace InstrumentationAnalysis
{
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// The command-line flags. GetArgs matches them exactly, but Main only looks for them as
		/// substrings of the first argument.
		/// </summary>
		internal const string helpOp = "-h";
		internal const string aOp = "-a";
		internal const string mOp = "-m";
		internal const string tOp = "-t";

		//
		// CLI verison options
		private static int millisToCheck = 0;
		private static int timesToCheck = 1;
		private static string fileName = "";
		/// <summary>
		/// Decides whether messages go to a MessageBox or to the console. It is false unless Main
		/// starts the window.
		/// </summary>
		private static bool guiMode = false;

		/// <summary>
		/// Set by openFile and closed and set to null by parseFile's finally block.
		/// </summary>
		private Stream strm;
		private StreamReader reader;

		/// <summary>
		/// objects here are class names
		/// values here are Hashtable of method names,
		/// where hashtable key is a method name, 
		/// and the values of the nested hashtable is the number of times it was seen
		/// </summary>
		private Hashtable objects = new Hashtable();

		/// <summary>
		/// keys here are class and method name pairs that had an end event over the limit
		/// </summary>
		private Hashtable slowMethods = new Hashtable();

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button fileOpen;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox millis;
		private System.Windows.Forms.TextBox times;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox output;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.OpenFileDialog openFileDialog;

		public Form1()
		{
			InitializeComponent();
		}

		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
				if (args.Length > 0)
				{
					// The first argument must contain "-a", and any "-h" in it prints usage. For
					// example, "-m 5 -a f.log" prints usage because args[0] is "-m".
					if (args[0].IndexOf(helpOp) >= 0 || args[0].IndexOf(aOp) == -1)
					{
						System.Console.WriteLine("Usage is: -a <a logger file> {-m <millis> -t <times>}");
						return;					
					}

					//
					// cli mode
					GetArgs(args);

					Form1 form = new Form1();
					// The command-line values pass through the text boxes, because parseFile
					// parses millis.Text and times.Text again.
					form.millis.Text = Form1.millisToCheck.ToString();
					form.times.Text = Form1.timesToCheck.ToString();
					form.openFile(Form1.fileName);
					form.parseFile();

					return;
				}
				else
				{
					Form1.guiMode = true;
					Application.Run(new Form1());
					return;
				}
			}

			catch(System.Exception e)
			{
				System.Console.Out.WriteLine("Operation failed, ex=" + e.Message);
			}
		}

		/// <summary>
		/// Each recognized flag consumes the next argument, and unknown arguments are skipped. A
		/// missing value or a non-numeric value throws, and the rethrow reaches the handler in
		/// Main.
		/// </summary>
		private static void GetArgs(string[] args)
		{
			try
			{
				for(int i = 0; i < args.Length; i++)
				{
					if (args[i].Equals(aOp))
					{
						i++;
						Form1.fileName = args[i];
					}
					else if (args[i].Equals(mOp))
					{
						i++;
						Form1.millisToCheck = System.Int32.Parse(args[i]);
					}
					else if (args[i].Equals(tOp))
					{
						i++;
						Form1.timesToCheck = System.Int32.Parse(args[i]);
					}
				}
			}
			catch(System.Exception e)
			{
				System.Console.Out.WriteLine("Problem with arguments. use -h for correct usage instructions, ex=" + e.Message);
				throw;
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			parseFile();
		}

		private void parseFile()
		{
			try
			{
				String line;
				// reader is null until openFile succeeds, and again after every parseFile, so
				// running a second time without reselecting the file ends here.
				if (reader == null)
				{
					if (Form1.guiMode)
					{
						MessageBox.Show("Please select a logger file first");
					}
					else
					{
						System.Console.Out.WriteLine("Please select a logger file first");
					}
					return;
				}

				try
				{
					// These overwrite the static fields that the filtering and output steps read.
					millisToCheck = Int32.Parse(millis.Text);
					timesToCheck = Int32.Parse(times.Text);
				}
				catch (System.Exception)
				{
					millis.Text = "";
					times.Text = "";
					if (Form1.guiMode)
					{
						MessageBox.Show("Please Enter Numeric Value for milliseconds and number of times");
					}
					else
					{
						System.Console.Out.WriteLine("Please Enter Numeric Value for milliseconds and number of times");
					}

					return;
				}
			
				// Results from an earlier file are dropped so they are not merged with this one.
				objects.Clear();
				slowMethods.Clear();

				while ((line = reader.ReadLine()) != null)
				{
					try
					{
						//
						// parse the line
						String[] entry = line.Split('\t');

						// Field layout used here: 2 is the time, 3 the category, 5 the class, 6
						// the event type and 7 the method. A line with fewer than eight fields
						// throws and is skipped by the catch below. A method name is cut at its
						// first '(' after position 0, so "Run(int)" becomes "Run".
						String targetClass = entry[5];
						String targetMethod = entry[7];
						if (targetMethod.IndexOf('(') > 0)
						{
							targetMethod = targetMethod.Substring(0, targetMethod.IndexOf('('));
						}
						String EventType = entry[6];
						String EventCategroy = entry[3];
						long EventTime = System.Int64.Parse(entry[2]);

						//
						// if this event is for the beginning of the call, then 
						// we discard it and go to the next line
						if (EventType.Equals("EventBegin"))
						{
							continue;
						}

						// Only "Custom" events count, and only for classes whose names don't start
						// with "System".
						if (EventCategroy.Equals("Custom") && !targetClass.StartsWith("System"))
						{
							// The tab joins class and method, which keeps the slow-method key
							// apart from the per-class tables.
							String slowKey = targetClass + "\t" + targetMethod;

							if (objects.ContainsKey(targetClass))
							{
								Hashtable methods = (Hashtable) objects[targetClass];

								if (methods.ContainsKey(targetMethod))
								{
									//
									// remove those methods that took longer than the limit
									// we only want to collect the unimportant methods
									if (EventTime > Form1.millisToCheck)
									{
										// The method is remembered as slow, so a later fast call
										// does not add it again.
										methods.Remove(targetMethod);
										slowMethods[slowKey] = true;
									}
									else
									{
										// Counts are stored as boxed ints: a stored 2 becomes 3
										// here.
										int t = (int) methods[targetMethod];
										t++;
										methods[targetMethod] = t;
									}
								}

								else
								{
									// A method first seen in a known class is added with count 1
									// only if it was never over the limit.
									if (EventTime <= Form1.millisToCheck && !slowMethods.ContainsKey(slowKey))
									{
										methods.Add(targetMethod, 1);
									}
									else
									{
										// The method was either over the limit now or marked slow
										// before, so it stays out of the table.
										slowMethods[slowKey] = true;
									}
								}
							}

							else
							{
								// A class gets a table only from its first fast call, so a class
								// that is seen only in slow calls never appears in the output.
								if (EventTime <= Form1.millisToCheck && !slowMethods.ContainsKey(slowKey))
								{
									Hashtable methods = new Hashtable();
									methods.Add(targetMethod, 1);
									objects.Add(targetClass, methods);
								}
								else
								{
									slowMethods[slowKey] = true;
								}
							}
						}
					}
						
					catch(System.Exception)
					{
						// Lines that cannot be parsed, such as one with a non-numeric time, are
						// skipped without any message.
						continue;
					}
				}

				// now print out the hashtable in the object
				StringBuilder b = new StringBuilder();
				
				foreach (String key in objects.Keys)
				{
					Hashtable methods = (Hashtable) objects[key];
					int removedMethods = 0;
					foreach (String method in methods.Keys)
					{
						int count = (int) methods[method];
						// Counts the methods below the minimum number of calls so the class can be
						// skipped when none remain.
						if (count < Form1.timesToCheck)
						{
							removedMethods++;
						}
					}

					// A class can be left with an empty table after its methods are removed as
					// slow. For example, with timesToCheck 3 and counts 1 and 4, the class is
					// printed with only the method counted 4.
					if (methods.Count == 0 || removedMethods == methods.Count)
					{
						continue;
					}

					// Each nesting level adds two spaces, and every element starts on a new line.
					b.Append("\n").Append("<class>");
					b.Append("\n").Append(' ', 2);
					
					b.Append("<name>").Append(key).Append("</name>");

					b.Append("\n").Append(' ', 4);
					b.Append("<called-method>");
					
					b.Append("\n").Append(' ', 6);
					b.Append("<methods>");

					foreach (String method in methods.Keys)
					{
						int count = (int) methods[method];
						if (count >= Form1.timesToCheck)
						{
							b.Append("\n").Append(' ', 8);
							b.Append("<method>");
						
							b.Append("\n").Append(' ', 10);
							b.Append("<name>").Append(method).Append("</name>");

							b.Append("\n").Append(' ', 8);
							b.Append("</method>");
						}
					}
					
					b.Append("\n").Append(' ', 6);
					b.Append("</methods>");

					b.Append("\n").Append(' ', 4);
					b.Append("</called-method>");
					
					b.Append("\n").Append("</class>");
				}

				if (Form1.guiMode)
				{
					output.Text = b.ToString();
				}
				else
				{
					System.Console.Out.WriteLine(b.ToString());
				}
			}
			finally
			{
				// This also runs after the early return for bad numbers, so in that case the file
				// must be selected again.
				if (reader != null)
				{
					reader.Close();
					strm.Close();
				}

				reader = null;
				strm = null;
			}
		}

		private void fileOpen_Click(object sender, System.EventArgs e)
		{
			// Cancelling leaves any reader that is already open in place.
			if ( openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			// open the file
			openFile(openFileDialog.FileName);
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Passing true keeps the text on the clipboard after the application exits.
			Clipboard.SetDataObject(output.Text, true);
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			output.Text = "";
		}

		private void openFile(String fileName)
		{
			try
			{
				//
				// open the file to look at
				strm = File.Open(fileName, FileMode.Open);
				reader = new StreamReader(strm);
			}
			catch (System.Exception exp)
			{
				string message = exp.Message + "\n\nCannot open " + fileName;
				if (Form1.guiMode)
				{
					MessageBox.Show(message, "Open error", MessageBoxButtons.OK, MessageBoxIcon.Stop); 
				}
				else
				{
					System.Console.Out.WriteLine(message);
				}
			}
		}

		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.fileOpen = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.millis = new System.Windows.Forms.TextBox();
			this.times = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.output = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Control;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.label1.Location = new System.Drawing.Point(138, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(212, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "ALogger Analysis";
			// 
			// fileOpen
			// 
			this.fileOpen.BackColor = System.Drawing.SystemColors.Info;
			this.fileOpen.Location = new System.Drawing.Point(184, 80);
			this.fileOpen.Name = "fileOpen";
			this.fileOpen.Size = new System.Drawing.Size(120, 40);
			this.fileOpen.TabIndex = 1;
			this.fileOpen.Text = "Select Alogger";
			this.fileOpen.Click += new System.EventHandler(this.fileOpen_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(32, 151);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Ignore all methods that are less than ";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(352, 152);
			this.label3.Name = "label3";
			this.label3.TabIndex = 3;
			this.label3.Text = "milliseconds,";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(32, 191);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(176, 23);
			this.label4.TabIndex = 4;
			this.label4.Text = "and occured more than ";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(352, 194);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 16);
			this.label5.TabIndex = 5;
			this.label5.Text = "times.";
			// 
			// millis
			// 
			this.millis.Location = new System.Drawing.Point(240, 153);
			this.millis.Name = "millis";
			this.millis.Size = new System.Drawing.Size(80, 20);
			this.millis.TabIndex = 6;
			this.millis.Text = "0";
			// 
			// times
			// 
			this.times.Location = new System.Drawing.Point(240, 192);
			this.times.Name = "times";
			this.times.Size = new System.Drawing.Size(80, 20);
			this.times.TabIndex = 7;
			this.times.Text = "1";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.Info;
			this.button1.Location = new System.Drawing.Point(184, 248);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(120, 40);
			this.button1.TabIndex = 8;
			this.button1.Text = "Generate Ignore";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// output
			// 
			this.output.Location = new System.Drawing.Point(16, 312);
			this.output.Multiline = true;
			this.output.Name = "output";
			this.output.ReadOnly = true;
			this.output.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.output.Size = new System.Drawing.Size(456, 256);
			this.output.TabIndex = 9;
			this.output.Text = "";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(288, 584);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 10;
			this.button2.Text = "Copy Output";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(96, 584);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(96, 32);
			this.button3.TabIndex = 11;
			this.button3.Text = "Clear";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Alogger files|*.log";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 629);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.output);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.times);
			this.Controls.Add(this.millis);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.fileOpen);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "I4Dotnet Alogger Analysis";
			this.ResumeLayout(false);

		}
		#endregion

		
	}
}
