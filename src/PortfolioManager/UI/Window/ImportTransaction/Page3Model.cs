/*
 * Holds bindable state for a page: errors grouped by an int key, Next and Back flags, a content
 * template choice and a loading message. Each property stores into its own field through the base
 * class's SetProperty. Unlike the other page models, these accessors have no DebuggerStepThrough.
 */
using System.Collections.Generic;
using PortfolioManager.Util;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.UI.Window.ImportTransaction
{
	public class Page3Model : SimpleBindableObject
	{
		#region fields

		/// <summary>
		/// Starts null, so readers must check it before indexing. Changing entries inside the
		/// dictionary does not go through the setter.
		/// </summary>
		private Dictionary<int, Errors> _errorsByRow;
		/// <summary>
		/// Both flags start false until they are assigned.
		/// </summary>
		private bool _showNext;
		private bool _showBack;
		private Page3ContentControlTemplateType _contentControlTemplateType;
		private string _loadingMessage;

		#endregion

		#region props

		public Dictionary<int, Errors> ErrorsByRow
		{
			get { return _errorsByRow; }
			set { SetProperty(ref _errorsByRow, value, () => GetPropertyName(() => ErrorsByRow), new { ErrorsByRow }); }
		}

		public bool ShowNext
		{
			get { return _showNext; }
			set { SetProperty(ref _showNext, value, () => GetPropertyName(() => ShowNext), new { ShowNext }); }
		}

		public bool ShowBack
		{
			get { return _showBack; }
			set { SetProperty(ref _showBack, value, () => GetPropertyName(() => ShowBack), new { ShowBack }); }
		}

		public Page3ContentControlTemplateType ContentControlTemplateType
		{
			get { return _contentControlTemplateType; }
			set { SetProperty(ref _contentControlTemplateType, value, () => GetPropertyName(() => ContentControlTemplateType), new { ContentControlTemplateType }); }
		}

		public string LoadingMessage
		{
			get { return _loadingMessage; }
			set { SetProperty(ref _loadingMessage, value, () => GetPropertyName(() => LoadingMessage), new { LoadingMessage }); }
		}

		#endregion
	}
}
