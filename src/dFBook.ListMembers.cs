/*
 * Declares plain data classes with default field values that describe a publishing setup:
 * workbooks carrying fixed and dynamic filters, reports, email details and cached dimension member
 * lists. The classes hold no logic beyond one static helper that copies an ordered member list.
 * Strings such as "[Empty Workbook]" and "[Empty Report]" fill the name fields until real values
 * are assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace pelroNix
{
    public partial class dFBook
    {
	}
	
    public class dFBookPublisherNode
    {
		public string NodeType;
		/// <summary>
		/// Because Node is declared dynamic, member access on it is bound at run time, and a
		/// missing member fails only then.
		/// </summary>
		public dynamic Node;
	}

	public class dFBookFilters
	{
		public string Model = "<Current Model>";
		public dFCurrentView FilterView = new dFCurrentView();
	}

	public class dFBookEmail
	{
		public string Sendto = "";
		public string Subject = "";
		public string Message = "";
	}

	public class dFDynamicFilter
	{
		public string GUID = "";
		public string Dimension = "[Empty Dimension]";
		public string Type = "Expand";
		public string NamedRange = "";
		public int ExpandLevels = 1;
		public bool IncludeParentLevelMembers = true;
		public bool IterateToSheets = false;
		public bool ExcludeCurrentMember = false;
		/// <summary>
		/// Keeps members in insertion order while still allowing lookup by key.
		/// </summary>
		public OrderedDictionary MemberList = new OrderedDictionary();
		public bool CacheExcludeLeafMembers = true;
	}

	public partial class dFBookWorkbook
	{
		public string GUID = "";
		public string PublishFileName = "[Empty Workbook]";
		public string PublishPath = "";
		public string PublishWBFilePathName = "";
		public bool AppendtoFile = false;
        /// <summary>
        /// Being a set, adding a file name that is already present leaves it unchanged.
        /// </summary>
        public HashSet<string> FileNames = new HashSet<string>();
        public bool Disabled = false;
		public bool CreateIndexPublishedWS = false;
		public bool SortWSTabs = false;
		public dFBookFilters FixedFilters = new dFBookFilters();
		public Dictionary<string, dFDynamicFilter> DynamicFilters = new Dictionary<string, dFDynamicFilter>();
		public OrderedDictionary Reports = new OrderedDictionary();
		public string OutputFormat = "XLS";
		public dFBookEmail Email = new dFBookEmail();
		public dFCurrentView DynamicExpandSheetCV = new dFCurrentView();
		public Dictionary<string, OrderedDictionary> DimensionMembers = new Dictionary<string, OrderedDictionary>();
		public Dictionary<string, Dictionary<string, int>> DimensionMemberIndexes = new Dictionary<string, Dictionary<string, int>>();
		public Dictionary<int, string> WBDimensionIndexes = new Dictionary<int, string>();
		public Dictionary<int, string> WSDimensionIndexes = new Dictionary<int, string>();
		public List<List<string>> WBLists = new List<List<string>>();
		public List<List<string>> WSLists = new List<List<string>>();

		/// <summary>
		/// A copy of a list filter's members, keyed by label in the same order, so the book can
		/// add its own entries without changing the filter.
		/// </summary>
		public static OrderedDictionary GetListOfMembers(OrderedDictionary oMemberList)
		{
			// The copy is shallow: keys and values are the same object references as in the
			// source, so only adding or removing entries on the copy leaves the filter untouched.
			// A null list throws at the foreach.
			OrderedDictionary oMembers = new OrderedDictionary();
			foreach (System.Collections.DictionaryEntry oEntry in oMemberList)
			{
				oMembers.Add(oEntry.Key, oEntry.Value);
			}
			return oMembers;
		}
	}

	public class dFBookReport
	{
		public string FileGUID = "";
		public string WorkbookPath = "[Empty Report]";
		public string WorkbookName = "";
		public string SheetName = "";
		public string WorksheetNameTemplate = "";
		public bool OpenFromLibrary = true;
		public bool Disabled = false;
	}
}
