/*
 * Writes generated web-page files under the static OutputDirectory, which must be set before any
 * call: the page HTML, a links.js module built by CreateLinksJs, a types.js module embedding the
 * events as JSON, and raw resource bytes. Each write replaces any existing file under "/test",
 * whose folders must already exist.
 */
using SelbeLia.View.Generators.Html5.Adapter;
using SelbeLia.View.Model.DataModel;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SelbeLia.View.Generators.Html5
{
    class HMISerializer
    {
        public static string OutputDirectory;

		public static void SerializeLinks(Dictionary<string, AdaptedConnection[]> links)
		{
			// Skipping an empty dictionary matters because CreateLinksJs reads its first key.
			if (links.Count == 0) return;			
			var fileString = CreateLinksJs(links);
			using (StreamWriter writer = new StreamWriter(OutputDirectory + "/test/observer/links.js"))
			{
				writer.Write(fileString);
				writer.Close();
			}
		}

		public static void CreateHTML(string html)
		{			
			using (StreamWriter writer = new StreamWriter(OutputDirectory + "/test/page.html"))
			{
				writer.Write(html);
				writer.Close();
			}
		}
		public static void CreateEvents(Dictionary<string, EventsContainer> eventsDict)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("export class Type {\r\n    constructor() {\r\n        this.type = ");		
			JObject jObject = JObject.FromObject(eventsDict);
			// The JObject is appended as its JSON text; the braces on the next line close the
			// constructor and the class.
			builder.Append(jObject);
			builder.Append("}\r\n}");
			using (StreamWriter writer = new StreamWriter(OutputDirectory + "/test/observer/types.js"))
			{
				writer.Write(builder);
				writer.Close();
			}
		}
		public static string CreateLinksJs(Dictionary<string, AdaptedConnection[]> links)
		{
			// The first key in enumeration order is emitted unquoted as the identifier returned by
			// the startWindow getter.
			string name = links.Keys.First();

			string fileStringPrototype = "'use strict';\r\n export class Links { \r\n";
			
			string step1 = "static get startWindow() { \r\n";
			string step2 = "constructor(){\r\n";
			string step3 = "this.obj={} \r\n ";
			string step4 = "return " + name + ";\r\n";
			string step6 = " } \r\n";

			string start = fileStringPrototype + step1 + step4 + step6 + step2 + step3;

			// The whole dictionary becomes a JSON object keyed by the same names and assigned to
			// this.windows.
			string linksJson=JObject.FromObject(links).ToString();


			string step8 = "this.windows =  \r\n " + linksJson + " " +
				
				"\r\n  \r\n" +
				   "this.Items = { \r\n" +
				 " };" +
					"} \r\n" +
				" } \r\n ";
			return start + step8;
		}
		public static void SerializeResources(Dictionary<string,Resource> resourceDict)
		{
			foreach (KeyValuePair<string, Resource> pair in resourceDict)
			{
				// Each key is taken as a path relative to "/test".
				File.WriteAllBytes(OutputDirectory + "/test/" + pair.Key, pair.Value.Value);
			}
		}


	}
}
