namespace Helpers
{
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal sealed partial class AddinHost
	{
		private static Microsoft.Office.Tools.Excel.ApplicationFactory _factory;

		private static pelroNix.lorbeLixAddin _addin;

		private static AddinRibbonCollection _ribbons;

		private AddinHost()
		{
		}

		internal static pelroNix.lorbeLixAddin Addin
		{
			get
			{
				return _addin;
			}
			set
			{
				if (_addin == null)
				{
					_addin = value;
					return;
				}
				throw new System.NotSupportedException();
			}
		}

		internal static Microsoft.Office.Tools.Excel.ApplicationFactory ApplicationFactory
		{
			get
			{
				return _factory;
			}
			set
			{
				if (_factory == null)
				{
					_factory = value;
					return;
				}
				throw new System.NotSupportedException();
			}
		}

		internal static AddinRibbonCollection Wrapper
		{
			get
			{
				if (_ribbons == null)
				{
					_ribbons = new AddinRibbonCollection(_factory.GetRibbonFactory());
				}
				return _ribbons;
			}
		}
	}
}
