/*
 * Shows an SCD object in a PropertyGrid that changes it in place, with an optional drop-down of
 * choices docked above the grid. The constructor snapshots the object's readable, writable,
 * non-indexed public properties before the grid can change anything. OnClosed either copies the
 * drop-down choice into the object on OK, or writes the snapshot back on any other result.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SCDVisualization.SCDModel;

namespace SCDVisualization {

	/// <summary>
	/// Edits an SCD object in a PropertyGrid, with the blend rule or feed type picked from a list.
	/// Cancel brings back the values the object had; an edited object keeps its name.
	/// </summary>
	public class CEditDialog : Form {

		/// <summary>
		/// The grid edits this object directly, so it already holds the edited values while the
		/// dialog is open.
		/// </summary>
		private CSCDBase  _scdObject;
		private bool      _isNew;
		/// <summary>
		/// The name at opening; it is written back on OK for an existing object, so a rename in the
		/// grid does not last.
		/// </summary>
		private string    _name;
		/// <summary>
		/// Maps each PropertyInfo to the value read at construction; indexed properties are left
		/// out because GetValue with no index arguments would throw for them.
		/// </summary>
		private Hashtable _savedValues;

		private ComboBox  _choiceList;

		public CEditDialog(CSCDBase scdObject, string[] choices, bool isNew) {
			_scdObject   = scdObject;
			_isNew       = isNew;
			_name        = scdObject.Name;
			_savedValues = new Hashtable();
			foreach (PropertyInfo property in scdObject.GetType().GetProperties()) {
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0) {
					_savedValues[property] = property.GetValue(scdObject, null);
				}
			}

			// The title drops the first character of the type name, so CProperty gives "Edit
			// Property".
			this.Text          = (isNew ? "Add " : "Edit ") + scdObject.GetType().Name.Substring(1);
			this.Size          = new Size(420, 480);
			this.StartPosition = FormStartPosition.CenterParent;

			PropertyGrid propertyGrid   = new PropertyGrid();
			propertyGrid.Dock           = DockStyle.Fill;
			propertyGrid.SelectedObject = scdObject;

			Panel buttons  = new Panel();
			buttons.Dock   = DockStyle.Bottom;
			buttons.Height = 36;
			Button okButton           = new Button();
			okButton.Text             = "OK";
			okButton.DialogResult     = DialogResult.OK;
			okButton.Location         = new Point(220, 6);
			Button cancelButton       = new Button();
			cancelButton.Text         = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location     = new Point(310, 6);
			buttons.Controls.Add(okButton);
			buttons.Controls.Add(cancelButton);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;

			// The grid is added first because WinForms docks the last-added controls first: the
			// top list and the bottom button panel take their edges and the grid fills what
			// remains.
			this.Controls.Add(propertyGrid);
			if (choices != null) {
				_choiceList               = new ComboBox();
				_choiceList.Dock          = DockStyle.Top;
				_choiceList.DropDownStyle = ComboBoxStyle.DropDownList;
				_choiceList.Items.AddRange(choices);
				if (scdObject is CProperty) {
					// BlendRule is used directly as the list index, so it must lie within the
					// range of choices or setting SelectedIndex throws.
					_choiceList.SelectedIndex = ((CProperty) scdObject).BlendRule;
				}
				else if (scdObject is CFeed) {
					// Selects the item equal to the feed's current type string.
					_choiceList.SelectedItem = ((CFeed) scdObject).FeedTypeID2String;
				}
				this.Controls.Add(_choiceList);
			}
			this.Controls.Add(buttons);
		}

		protected override void OnClosed(EventArgs e) {
			if (this.DialogResult == DialogResult.OK) {
				// On OK a property takes the selected index and a feed takes the selected string;
				// a feed with nothing selected keeps its type.
				if (_scdObject is CProperty && _choiceList != null) {
					((CProperty) _scdObject).BlendRule = _choiceList.SelectedIndex;
				}
				else if (_scdObject is CFeed && _choiceList != null && _choiceList.SelectedItem != null) {
					((CFeed) _scdObject).FeedTypeID2String = (string) _choiceList.SelectedItem;
					// A charge feed also gets the same string as its FeedType.
					if (_scdObject is CChargeFeed) {
						((CChargeFeed) _scdObject).FeedType = (string) _choiceList.SelectedItem;
					}
				}
				if (!_isNew) {
					_scdObject.Name = _name;
				}
			}
			else {
				// Any result other than OK restores every saved property by reflection.
				foreach (DictionaryEntry savedValue in _savedValues) {
					((PropertyInfo) savedValue.Key).SetValue(_scdObject, savedValue.Value, null);
				}
			}
			// The base call comes last, so Closed handlers see the object already updated or
			// restored.
			base.OnClosed(e);
		}
	}
}
