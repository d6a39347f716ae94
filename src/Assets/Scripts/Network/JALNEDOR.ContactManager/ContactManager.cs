/*
 * Supplies the contact form's localized texts to ContactManagerBase: inquiry categories with
 * prefilled templates, title, description, address error, example address and a divider line. Each
 * property checks Language.NowLanguage, uses Japanese text for Language.Type.Japanje and English
 * for any other language, and Category builds a new array on every read.
 */
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR;

/// <summary>
/// コンタクトマネージャーの派生クラス
/// </summary>
public class ContactManager : ContactManagerBase
{
	/// <summary>
	/// カテゴリ
	/// </summary>
	protected override KeyValuePair<string, string>[] Category
	{
		get
		{
			// Each pair holds a category label and a template text with bullet placeholders. Both
			// languages list a bug report, a purchase not received, and other, in that order.
			switch(Language.NowLanguage)
			{
				case Language.Type.Japanje:
				return new KeyValuePair<string, string>[]
				{
					new KeyValuePair<string, string>("バグ報告", "どのようなバグですか？\n・\n\nどのタイミングで発生しましたか？\n・\n\nその他ご自由に入力してください。\n・"),
					new KeyValuePair<string, string>("課金未反映", "未反映の商品名・個数を入力してください。\n・"), 
					new KeyValuePair<string, string>("その他", "ご自由に入力してください。\n・")
				};

				default:
				return new KeyValuePair<string, string>[]
				{
					new KeyValuePair<string, string>("Bug report", "How is this bug?\n･\n\nWhen it happened?\n･\n\nPlease input anything you want to tell us.\n･"),
					new KeyValuePair<string, string>("Item not received", "Please input the item and its qty which didn't receive.\n･"), 
					new KeyValuePair<string, string>("Other", "Please type anything you want to .\n・")
				};
				
			}
		}
	}

	/// <summary>
	/// データをジェネレートする際にお問い合わせに必要なもの
	/// </summary>
	protected override string GenerateId
	{
		get
		{
			// Returns a fixed string whatever the language.
			return "GenerateId";
		}
	}
	/// <summary>
	/// お問い合わせで出力するOS
	/// </summary>
	protected override string PublicId
	{
		get
		{
			// Also does not depend on the language, unlike the text properties below.
			return "PublicId";
		}
	}


	/// <summary>
	/// 出力するタイトル
	/// </summary>
	protected override string TitleText
	{
		get
		{
			switch(Language.NowLanguage)
			{
				case Language.Type.Japanje:
				return "お問い合わせ";
				
				default:
					return "Contact Us";
					

			}
		}
	}
	/// <summary>
	/// 出力する説明文
	/// </summary>
	protected override string DescriptionText
	{
		get
		{
			switch(Language.NowLanguage)
			{
				case Language.Type.Japanje:
				return "※未反映商品のお客様は\n購入した商品の再タップをお試しください。";
				
				default:
				return "* Customers of unreflected products, please try re-tapping the items you bought.";
				
			}
		}
	}
	/// <summary>
	/// 出力するエラー文
	/// </summary>
	protected override string ErrorText
	{
		get
		{
            switch (Language.NowLanguage)
            {
                case Language.Type.Japanje:
                    // Both languages ask for a Gmail address specifically.
                    return "Gmailアドレスを入力してください！";

                default:
                    return "Please enter the Gmail.";

            }
		}
	}

	protected override string ExampleMailAddress
	{
		get
		{
            switch (Language.NowLanguage)
            {
                case Language.Type.Japanje:
                    return "例:etc@gmail.com";
                default:
                    return "e.g.:etc@gmail.com";

            }
		}
	}

	protected override string Caution
	{
		get
		{
            // Returns the divider line text in the current language.
            switch (Language.NowLanguage)
            {
                case Language.Type.Japanje:
                    return "--------- 以下の内容はそのままで ---------";

                default:
                    return "--------- The followings are as it below ---------";
            }
		}
	}
}
