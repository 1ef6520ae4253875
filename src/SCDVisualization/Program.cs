/*
 * Entry point: builds the model, main window and controller, joins them, and runs the window as
 * the application's main form.
 */
using System;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization {

	public class Program {

		[STAThread]
		public static void Main() {
			Application.EnableVisualStyles();
			Application.Run(CreateMainWindow());
		}

		/// <summary>
		/// Creates the model, the main window and the controller, and joins them.
		/// </summary>
		public static CSCDView CreateMainWindow() {
			CSCDModel   scdModel   = new CSCDModel();
			CSCDView    scdView    = new CSCDView();
			CSCDControl scdControl = new CSCDControl(scdModel, scdView);

			// Besides the controller's own handler, the status event is forwarded to the view; the
			// view gets the controller last.
			scdModel.AddSCDView(scdView);
			scdModel.UpdateModelStatus += delegate(object sender, EventArgs e) {
				scdView.UpdateViewStatus((string) sender);
			};
			scdView.ScdControl = scdControl;
			return scdView;
		}
	}
}
