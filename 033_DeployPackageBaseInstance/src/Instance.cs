/*
 * Parses command-line arguments as name/value pairs into a dictionary of settings, checks them,
 * and can write them to a text file. IsCorrectInput runs the steps in order: read the arguments,
 * call the subclass hooks AddDataToInput and CheckInputData, then confirm that required parameters
 * have non-empty values. The constructor seeds both dictionaries with defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DeployPackage.BaseInstance
{
	public class Instance
	{
		public Instance()
		{
			parameters = new Dictionary<string, bool>();
			parameters.Add(HOME_DIR_PARAM, true);
			parameters.Add(SLL_MODE_PARAM, true);

			inputData = new Dictionary<string, string>();
			inputData.Add(HOME_DIR_PARAM, Directory.GetCurrentDirectory());
			inputData.Add(SLL_MODE_PARAM, ONE_STR);
		}

		private bool FillInInputData(string[] args)
		{
			var argc = args.Length;
			
			// Arguments are read in pairs. For example, {"-HOME-DIR", "/x"} becomes "-home-dir"
			// and replaces the current-directory default.
			for(int i = 0; i < argc; i += 2)
			{
				var paramName = args[i].ToLower();
				
				if(!parameters.ContainsKey(paramName))
				{
					Console.WriteLine("\nParameter: {0} is incorrect.", paramName);
					return false;
				}
				
				// An odd count leaves a final name without a value, and that fails.
				if(i+1 >= argc)
				{
					Console.WriteLine("\nValue for the Parameter: {0} has not been specified.", paramName);
					return false;
				}
				
				var value = args[i+1];
				
				inputData[paramName] = value;
			}

			return true;
		}

		public void MakeInputFile(string name)
		{
			using(var sw = new StreamWriter(name, append:false))
			{
				ICollection<string> keys = inputData.Keys;
				foreach(string key in keys)
				{
					var val = inputData[key];
					// Drops the leading dash, so "-home-dir" is written as "home-dir   value".
					var pname = key.Substring(1);
					sw.WriteLine("{0}   {1}", pname, val);
				}
			}
		}

		protected virtual bool CheckInputData()
		{
			return true;
		}

		protected virtual void AddDataToInput()
		{
		}

		public bool IsCorrectInput(string[] args)
		{
			try
			{
				if (!FillInInputData(args))
				{
					return false;
				}
				AddDataToInput();
				if (!CheckInputData())
				{
					return false;
				}

				string msg = "";
				// Runs after the hooks, so values that AddDataToInput supplies count toward the
				// required check.
				if (!LocalCheckInputData(ref msg))
				{
					return false;
				}
				Console.WriteLine(msg);
			}
			catch (Exception e)
			{
				Console.WriteLine("We receive an exception {0}", e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fails on the first required parameter whose value is absent or empty. Optional ones are
		/// skipped, and each valued parameter adds a summary line to outStr.
		/// </summary>
		private bool LocalCheckInputData(ref string outStr)
		{
			ICollection<string> keys = parameters.Keys;
			foreach (string key in keys)
			{
				if (!inputData.ContainsKey(key))
				{
					if (parameters[key])
					{
						Console.WriteLine("\nParameter: {0} does not have any value.", key);
						return false;
					}
					continue;
				}
				string val = inputData[key];
				if (val.Length == 0)
				{
					if (parameters[key])
					{
						Console.WriteLine("\nParameter: {0} does not have any value.", key);
						return false;
					}
					continue;
				}
				outStr += "Parameter: " + key + " has got Value: '" + val + "' \n";
			}
			return true;
		}

		public static readonly string HOME_DIR_PARAM = "-home-dir";
		public static readonly string SLL_MODE_PARAM = "-ssl-mode";
		public static readonly string INSTANCE_NAME_PARAM = "-instance-name";
		public static readonly string AGENT_AMOUNT_PARAM = "-agents-amount";

		public static readonly string ONE_STR = "1";
		public static readonly string ZERO_STR = "0";

		/// <summary>
		/// Maps each accepted lowercase name to whether it is required.
		/// </summary>
		protected IDictionary<string, bool> parameters;
		protected IDictionary<string, string> inputData;
	}
}
