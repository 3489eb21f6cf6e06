/*
 * Carries the generated script with the user block metadata, the standard block metadata and the
 * task metadata; ToString returns the script text.
 */
using System.Collections.Generic;
using TranslatorST.Metadata;

namespace STtoJS
{
	public class JSTask
	{
		public List<FBMetadata> FBMetadata { get; set; }
		public List<FBMetadata> StandardFBMetadata { get; set; }
		public TaskMetadata Metadata;
		public string JSCode { get; set; }

		public JSTask()
		{
			FBMetadata = new List<FBMetadata>();
			Metadata = new TaskMetadata();
		}

	    public override string ToString()
	    {
	        return JSCode;
	    }
	}
}
