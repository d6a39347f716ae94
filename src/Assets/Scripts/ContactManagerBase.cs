/*
 * Builds a support-mail form. Subclasses supply the texts and a table of categories, and
 * Initialize, run on every OnEnable, fills the labels and the dropdown. OpenMailer checks the
 * typed address and forces it to a gmail.com domain. It then builds a subject and a body with
 * device details, percent-encodes both and opens a mailto URL. The target address is stored in
 * PlayerPrefs under a key built from the concrete class name. The dropdown's index is remembered
 * only when ChangeDropDown runs, and SetDropDown restores it on every rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALNEDOR {

	public abstract class ContactManagerBase : MonoBehaviour {

		[SerializeField]
		protected Dropdown _dropdown;
		[SerializeField]
		protected InputField _gmailInputField;
		[SerializeField]
		protected Text _titleText;
		[SerializeField]
		protected Text _descriptionText;
		[SerializeField]
		protected Text _exampleMailAddressText;
		[SerializeField]
		protected Text _errorText;
		protected int _nowSelectToggleIndex = 0;
		/// <summary>
		/// Index that SetDropDown reselects; only ChangeDropDown updates it, so a choice not
		/// followed by that call is lost on the next rebuild.
		/// </summary>
		protected int _dropDownIndex = 0;

		[SerializeField]
		protected string _mailAddressDfault = "support@contact.example";
		/// <summary>
		/// The key depends on the runtime type, e.g. a subclass named X uses "X.MailAddressKey", so
		/// subclasses do not share a saved address.
		/// </summary>
		protected virtual string MailAddressKey { get { return this.GetType().Name + ".MailAddressKey"; } }
		public virtual string MailAddress {
			// Returns the serialized default until some value has been stored under the key.
			get { return PlayerPrefs.GetString(MailAddressKey, _mailAddressDfault); }
			set { PlayerPrefs.SetString(MailAddressKey, value); }
		}

		protected abstract string TitleText { get; }
		protected abstract string DescriptionText { get; }
		protected abstract string ErrorText { get; }
		protected abstract string ExampleMailAddress { get; }
		protected abstract string GenerateId { get; }
		protected abstract string PublicId { get; }
		protected abstract string Caution { get; }
		/// <summary>
		/// Pairs of dropdown caption (Key) and body text (Value); OpenMailer finds the body by
		/// matching the caption currently shown.
		/// </summary>
		protected abstract KeyValuePair<string, string>[] Category { get; }
		public virtual void Initialize() {
			if (_titleText != null) {
				_titleText.text = TitleText;
			}
			if (_descriptionText != null) {
				_descriptionText.text = DescriptionText;
			}
			if (_exampleMailAddressText != null) {
				_exampleMailAddressText.text = ExampleMailAddress;
			}
			if (_errorText != null) {
				_errorText.text = ErrorText;
				// The label starts hidden; ErrorGmail shows it for a while.
				_errorText.gameObject.SetActive(false);
			}
			SetDropDown(Category);
		}
		protected virtual void OnEnable() {
			Initialize();
		}
		protected virtual void ErrorGmail() {
			if (_errorText == null) return;
			// If it is already visible, a hide is already pending, so repeated errors neither
			// restart nor stack the timer.
			if (_errorText.gameObject.activeSelf) return;
			_errorText.gameObject.SetActive(true);
			// The hide runs in a coroutine on this component; if the GameObject is deactivated
			// first, Unity stops it and the label stays up until the next Initialize.
			DelayProcess(2.0f, () => { _errorText.gameObject.SetActive(false); });
		}
		protected virtual void DelayProcess(float seconds, Action action) {
			StartCoroutine(DelayProcessThread(seconds, action));
		}
		protected virtual IEnumerator DelayProcessThread(float seconds, Action action) {
			// A null action ends at once without waiting.
			if (action == null) yield break;
			yield return new WaitForSeconds(seconds);
			action();
		}
		public virtual void OpenMailer() {
			// Rejects a missing field, empty text, or text still equal to the example address
			// label.
			if (_gmailInputField == null || _exampleMailAddressText == null || _gmailInputField.text == _exampleMailAddressText.text || string.IsNullOrEmpty(_gmailInputField.text)) {
				ErrorGmail();
				return;
			}
			else {
				int atMarkPoint = _gmailInputField.text.IndexOf("@");
				if (atMarkPoint > 0) {
					_gmailInputField.text = _gmailInputField.text.Substring(0, atMarkPoint);
					_gmailInputField.text += "@gmail.com";
				}
				else if (atMarkPoint == 0) {
					ErrorGmail();
					return;
				}
				else {
					_gmailInputField.text += "@gmail.com";
				}
			}
			var subject = Application.productName;
			if (_dropdown != null) {
				subject += " 【" + _dropdown.captionText.text + "】";
			}
			var deviceName = SystemInfo.deviceModel;
			var msg = string.Empty;
			// The body starts with the Value whose Key equals the caption; with no match or no
			// dropdown it starts empty.
			for (int i = 0, length = Category.Length; i < length; i++) {
				if (_dropdown != null && Category[i].Key == _dropdown.captionText.text) {
					msg = Category[i].Value;
					break;
				}
			}
			msg += Environment.NewLine + Environment.NewLine + Caution + Environment.NewLine + Environment.NewLine;
			if (_gmailInputField != null) {
				msg += "Gmail    : " + _gmailInputField.text + Environment.NewLine;
			}
			msg += "UserID   : " + SaveData.GenerateId + Environment.NewLine;
			msg += "Ver      : " + Application.version + Environment.NewLine;
			msg += "OS       : " + SystemInfo.operatingSystem + Environment.NewLine;
			msg += "Device   : " + deviceName + Environment.NewLine;
			msg += "Language : " + Application.systemLanguage.ToString() + Environment.NewLine;
			// Encoding keeps the line breaks, spaces and brackets intact inside the mailto query.
			msg = Uri.EscapeDataString(msg);
			subject = Uri.EscapeDataString(subject);
			// With no address, nothing opens, but the rewrite of the input field above has already
			// happened.
			if (string.IsNullOrEmpty(MailAddress)) return;
			Application.OpenURL("mailto:" + MailAddress + "?subject=" + (string.IsNullOrEmpty(subject) ? string.Empty : subject) + "&body=" + (string.IsNullOrEmpty(msg) ? string.Empty : msg));
		}
		public virtual void OnValueChangedDropDown(int result) {

		}
		public virtual void OnValueChangedInputField(string result) {

		}
		public void OnValueChengeToggle(int index) {
			_nowSelectToggleIndex = index;
		}
		public virtual void SetDropDown() {
			SetDropDown(Category);
		}
		protected virtual void SetDropDown(params KeyValuePair<string, string>[] category) {
			if (_dropdown == null) return;
			_dropdown.options.Clear();
			for (int i = 0; i < category.Length; i++) {
				_dropdown.options.Add(new Dropdown.OptionData(category[i].Key));
			}
			_dropdown.value = _dropDownIndex;
			// The caption is read from the array at the index the dropdown actually took after
			// assignment.
			_dropdown.captionText.text = category[_dropdown.value].Key;
		}
		public virtual void ChangeDropDown() {
			if (_dropdown == null) return;
			// Saves the current selection so the next Initialize or SetDropDown keeps it.
			_dropDownIndex = _dropdown.value;
		}
	}
}
