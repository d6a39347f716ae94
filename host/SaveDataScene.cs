// The Home scene's save-data transfer, contact mail and notification parts (the scene file is not here): the
// settings window's transfer and contact buttons, their dialogs, ChackUidReturn and LocalNotificationController.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The transfer dialogs (register / change ID / change password), the contact form, the uid check and notifications.</summary>
    static void SaveDataParts(GameObject canvas, GameObject window)
    {
        Build.Obj("ChackUidReturn", canvas).AddComponent<ChackUidReturn>();
        Build.Obj("LocalNotification", canvas).AddComponent<LocalNotificationController>();
        // complete and failure are shared: the save dialog and both change dialogs are given these
        // same two objects.
        var complete = Dialog(canvas, "SaveDataCompleteDialog", null, ("CloseButton", "215", null));
        Label(complete, "Message", "完了しました");
        var failure = Dialog(canvas, "SaveDataFailureDialog", null, ("CloseButton", "215", null));
        Label(failure, "Message", "失敗しました");

        // Register on this device, or load on a new one (ID and password)
        var save = Dialog(canvas, "SaveDataDialog", null, ("CloseButton", "215", null));
        var send = save.AddComponent<SaveDataSend>();
        var checks = new SaveDataInputChack[2];
        // Two rows, Id for i = 0 and Password for i = 1; the index also becomes the row's
        // InputType value.
        for (int i = 0; i < 2; i++)
        {
            var row = Build.Obj(i == 0 ? "Id" : "Password", save);
            // check is declared in the loop body, so each row's onEndEdit lambda reaches its own
            // row's check rather than the last one.
            var check = checks[i] = row.AddComponent<SaveDataInputChack>();
            var field = Input(row);
            // The typed text is dropped; only EndChack is called.
            field.onEndEdit.AddListener(_ => check.EndChack());
            var loading = Build.Obj("Loading", row);
            Build.Set(check, "saveDataSend", send);
            Build.Set(check, "inputType", (SaveDataInputChack.InputType)i);
            Build.Set(check, "inputField", field);
            var result = Label(row, "Result", "");
            Build.Set(check, "text", result);
            Build.Set(check, "textRect", Build.Add<RectTransform>(result.gameObject));
            Build.Set(check, "loadImage", loading);
            Build.Set(check, "imageRect", Build.Add<RectTransform>(loading));
        }
        // Only the send button is kept, so that a Cover can be laid over it.
        var sendButton = Button(save, "SendButton", "登録", send.Send);
        Button(save, "LoadButton", "読み込み", send.Load);
        Build.Set(send, "inputChack", checks);
        // While that Cover child is active, the host's tap and call commands refuse the send
        // button (HostApp.Covered).
        Build.Set(send, "buttonCover", Cover(sendButton.gameObject));
        Build.Set(send, "completeDialog", complete);
        Build.Set(send, "failureDialog", failure);

        // Change the ID or the password (the current password is checked)
        var id = ChangeDialog<SaveDataIDDialog>(canvas, "SaveDataIDDialog", complete, failure, d => d.Chack, d => d.UpdateNameButton);
        var pass = ChangeDialog<SaveDataPassDialog>(canvas, "SaveDataPassDialog", complete, failure, d => d.Chack, d => d.UpdatePassButton);
        // The change dialog's ID and Pass buttons only activate the ID or password dialog built
        // above.
        var change = Dialog(canvas, "SaveDataChangeDialog", null, ("IDButton", null, () => id.SetActive(true)),
            ("PassButton", null, () => pass.SetActive(true)), ("CloseButton", "215", null));
        Label(change, "Message", "ID / パスワードの変更");

        var sdm = window.AddComponent<SaveDataDialogManager>();
        Build.Set(sdm, "saveDialog", save);
        Build.Set(sdm, "saveChangeDialog", change);
        // The SaveDataButton starts with an empty caption, and saveButtonText is taken from that
        // button.
        Build.Set(sdm, "saveButtonText", TextOf(Button(window, "SaveDataButton", "", sdm.SelectDialog)));

        // Contact mail
        var contact = Dialog(canvas, "ContactDialog", null, ("CloseButton", "215", null));
        var cm = contact.AddComponent<ContactManager>();
        var dropdown = Build.Add<Dropdown>(Build.Obj("Category", contact));
        // The dropdown's caption is its own Label child. Any value change runs ChangeDropDown, and
        // the index is dropped.
        dropdown.captionText = Label(dropdown.gameObject, "Label", "");
        dropdown.onValueChanged.AddListener(_ => cm.ChangeDropDown());
        Build.Set(cm, "_dropdown", dropdown);
        Build.Set(cm, "_gmailInputField", Input(contact));
        foreach (var field in new[] { "_titleText", "_descriptionText", "_exampleMailAddressText", "_errorText" })
            Build.Set(cm, field, Label(contact, field.Substring(1, field.Length - 5), ""));
        Button(contact, "SendButton", "送信", cm.OpenMailer);
        // ContactButton on the settings window just activates the contact dialog.
        Btn(window, "ContactButton", "274", () => contact.SetActive(true));
    }

    static InputField Input(GameObject parent)
    {
        var input = Build.Add<InputField>(Build.Obj("InputField", parent));
        // The field's text component is a Text label built under the InputField object.
        input.textComponent = Label(input.gameObject, "Text", "");
        return input;
    }

    /// <summary>What covers a button while it cannot be pressed.</summary>
    static GameObject Cover(GameObject button)
    {
        // The child must be named "Cover", the name HostApp.Covered looks for, and it blocks taps
        // only while the object is active.
        var cover = Build.Obj("Cover", button);
        Label(cover, "Text", "×");
        return cover;
    }

    /// <summary>A change dialog: its two inputs (each with its InputLimit, checked when edited), the error, the covered change button.</summary>
    static GameObject ChangeDialog<T>(GameObject canvas, string name, GameObject complete, GameObject failure,
        System.Func<T, UnityEngine.Events.UnityAction> chack, System.Func<T, UnityEngine.Events.UnityAction> update) where T : MonoBehaviour
    {
        var d = Dialog(canvas, name, null, ("CloseButton", "215", null));
        var dialog = d.AddComponent<T>();
        Build.Set(dialog, "nowIDText", Label(d, "NowID", ""));
        var fields = new InputField[2];
        var limits = new InputLimit[2];
        for (int i = 0; i < 2; i++)
        {
            fields[i] = Input(Build.Obj("Input" + i, d));
            // chack(dialog) runs at each end of edit; the lambda captures chack and dialog, not
            // the shared loop counter i.
            fields[i].onEndEdit.AddListener(_ => chack(dialog)());
            // Each InputLimit sits on its Input row, the field's parent, and is pointed at that
            // row's field.
            limits[i] = fields[i].transform.parent.gameObject.AddComponent<InputLimit>();
            limits[i].inputField = fields[i];
        }
        Build.Set(dialog, "inputField", fields);
        Build.Set(dialog, "inputLimit", limits);
        var error = Build.Obj("Error", d, false);
        Build.Set(dialog, "errerMessage", error);
        Build.Set(dialog, "errorMessege", Label(error, "Text", ""));
        Build.Set(dialog, "errorMessegeRect", Build.Add<RectTransform>(error));
        var loading = Build.Obj("Loading", d, false);
        Build.Set(dialog, "loadObj", loading);
        // Only SaveDataIDDialog gets the loading object's RectTransform; the password dialog does
        // not set loadObjRect.
        if (dialog is SaveDataIDDialog) Build.Set(dialog, "loadObjRect", Build.Add<RectTransform>(loading));
        // The change button runs the update method picked for this dialog and is covered by its
        // own Cover child.
        Build.Set(dialog, "buttonCover", Cover(Button(d, "ChangeButton", "変更", update(dialog)).gameObject));
        Build.Set(dialog, "completeDialog", complete);
        Build.Set(dialog, "failureDialog", failure);
        return d;
    }
}
