/*
 * Shows the registered functions so the user can pick one. Insert starts false and only the Insert
 * button sets it to true before closing, so a caller can tell Insert from Cancel or any other
 * close by reading Insert together with SelectedFunctionInfo.
 */
using System;
using System.Collections.Generic;
using PortfolioManager.Formula.Core;

namespace Views {
	[ViewName("Functions")]
	public sealed partial class FunctionPickerDialog:ErrorHandlingWindowBase {
		private bool insert;
		private FunctionInfo selectedFunctionInfo;
		public FunctionPickerDialog() {
			this.Insert=false;
			this.InitializeComponent();
		}
		private void InsertButton_Click(object sender,System.Windows.RoutedEventArgs e) {
			this.Insert=true;
			this.Close();
		}
		private void CancelButton_Click(object sender,System.Windows.RoutedEventArgs e) {
			this.Close();
		}
		public bool Insert {
			get {
				return this.insert;
			}
			private set {
				this.insert=value;
			}
		}
		public List<FunctionInfo> FunctionInfos {
			get {
				// The registry's function values go through AsReusable each time this getter runs.
				return 
															CollectionExtensions
															.AsReusable<FunctionInfo>(FunctionRegistry.FunctionInfos.Values)
							;
			}
		}
		public FunctionInfo SelectedFunctionInfo {
			get {
				return this.selectedFunctionInfo;
			}
			set {
				// Passes the current value in a ValueHolder and a callback that supplies the
				// property name from the SelectedFunctionInfo expression.
				this.SetProperty<FunctionInfo,
							ValueHolder<FunctionInfo>>(
							ref this.selectedFunctionInfo,
							value,
							new System.Func<string>(this.GetSelectedFunctionInfoPropertyName),
								new ValueHolder<FunctionInfo>(this.SelectedFunctionInfo)
							);
			}
		}
		private string GetSelectedFunctionInfoPropertyName() {
            return this.GetPropertyName<FunctionInfo>(() => this.SelectedFunctionInfo);
		}
	}
}
