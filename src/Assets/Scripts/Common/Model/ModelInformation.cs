/*
 * Holds inspector-assigned texture, mesh and colour tables for character parts, and exposes static
 * helpers that look up entries by number to restyle renderers. Awake stores one surviving instance
 * in Instance and keeps it across scene loads, so every static call needs that to have run first.
 * Head changes copy the mesh and materials from a prefab, then set the face texture and the hair
 * colours. Body, glove, shoe and accessory changes go through SetTextureCharacter, which writes
 * one texture into several shading slots of a material.
 */
using UnityEngine;

public class ModelInformation : MonoBehaviour
{
	//====================================
	//Resources/Game/Parts/の中にあるモデルが対象
	//他のを変える場合は注意してください

	[SerializeField] private Texture[] ballTextures;
	[SerializeField] private GameObject[] headModels;
	/// <summary>
	/// HearColorSet reads hearColor, hearColor2 and hearColor3 with the same colorNumber, so the
	/// three arrays must stay the same length and line up entry by entry.
	/// </summary>
	[SerializeField] private Color[] hearColor;//髪色1
	[SerializeField] private Color[] hearColor2;//髪色2
	[SerializeField] private Color[] hearColor3;//髪色3

	//通常、笑う、悲しい、目を閉じる
	public enum FaceType
	{
		Normal = 0,
		Smile,
		Sad,
		Close
	}
	/// <summary>
	/// faceModels is a flat table with one block per face model and four textures per block, in
	/// FaceType order. Adding a FaceType value would shift every block that follows.
	/// </summary>
	[SerializeField] private Texture[] faceModels;

	[SerializeField] private Texture[] bodyTextures;

	[SerializeField] private Texture[] gloveTextures;

	[SerializeField] private GameObject[] acceModels;
	[SerializeField] private Texture[] acceTextures;

	[SerializeField] private Texture[] shoesTextures;

	//==========================================
	//Singleton
	private static ModelInformation instance = null;
	public static ModelInformation Instance
	{
		get { return instance; }
		set { instance = value; }
	}

	void Awake()
	{
		// When a copy from an earlier scene already exists, the tagged count reaches two and this
		// object is destroyed before it can replace Instance.
		int modelInformationCount = GameObject.FindGameObjectsWithTag("ModelInformation").Length;

		if (modelInformationCount >= 2)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	//===========================================

	public static void BallMaterialChange(Renderer ball, int ballNumber)
	{
		// Assigning the edited array back to materials applies the texture to this renderer's own
		// material instances.
		Material[] ballMaterials = ball.materials;
		ballMaterials[0].SetTexture("_MainTex", Instance.ballTextures[ballNumber]);
		ball.materials = ballMaterials;
	}

	//Mesh返しのオブジェクト
	public static GameObject GetHeadModel(int headNumber)
	{
		return Instance.headModels[headNumber];
	}

	//都合上、Mesh返し、表情設定　と分けています
	//髪色もここで設定してる
	public static void HearModelChenge(SkinnedMeshRenderer head, int modelNumber, int faceNumber, int hearColorNumber, FaceType faceType)
	{
		// The head prefab may carry its SkinnedMeshRenderer on the root or on a child. Only direct
		// children are searched, and the first one found is used.
		SkinnedMeshRenderer myHeadObje = Instance.headModels[modelNumber].GetComponent<SkinnedMeshRenderer>();

		if (!myHeadObje)
		{
			//Skinじゃない場合

			GameObject checkMeohObje = Instance.headModels[modelNumber];

			for (int i = 0; i < checkMeohObje.transform.childCount; i++)
			{
				if (checkMeohObje.transform.GetChild(i).GetComponent<SkinnedMeshRenderer>())
				{
					myHeadObje = checkMeohObje.transform.GetChild(i).GetComponent<SkinnedMeshRenderer>();
					head.sharedMesh = myHeadObje.sharedMesh;
					break;
				}
			}
		}
		else
		{
			//Skin
			head.sharedMesh = myHeadObje.sharedMesh;
		}

		// Materials are copied only when a skinned renderer was found. The face texture and hair
		// colour are applied after that, so the copy does not overwrite them.
		if (myHeadObje != null)
		{
			head.sharedMaterials = myHeadObje.sharedMaterials;
		}

		FaceChange(head, faceNumber, faceType);
		HearColorSet(head, hearColorNumber);
	}

	//顔と髪の色
	public static void HeadChange(Renderer head, int modelNumber, int faceNumber, int colorNumber, FaceType faceType)
	{
		FaceChange(head, faceNumber, faceType);
		HearColorSet(head, colorNumber);
	}

	//髪色
	public static void HearColorSet(Renderer headObje, int colorNumber)
	{
		// Only material slot 1 is tinted. An out-of-range index into the slot or into any of the
		// three colour tables is caught and logged with colorNumber, and the array is still
		// assigned back.
		Material[] hearMaterials = headObje.materials;
		try
		{
			hearMaterials[1].SetColor("_BaseColor", Instance.hearColor[colorNumber]);
			hearMaterials[1].SetColor("_1st_ShadeColor", Instance.hearColor2[colorNumber]);
			hearMaterials[1].SetColor("_2nd_ShadeColor", Instance.hearColor3[colorNumber]);
		}
		catch
		{
			Debug.LogError("ヘアカラー不具合 : colorNumber = " + colorNumber);
		}
		headObje.materials = hearMaterials;
	}

	//表情変更
	public static void FaceChange(Renderer face, int modelNumber, FaceType faceType)
	{
		Material[] faceMaterials = face.materials;

		// Example: modelNumber 2 with FaceType.Sad gives 2 * 4 + 2 = 10, which is the third
		// texture of the third block.
		SetTextureCharacter(faceMaterials[0],
							Instance.faceModels[(modelNumber * System.Enum.GetValues(typeof(FaceType)).Length) + (int)faceType]);

		face.materials = faceMaterials;
	}

	//Model番号に変更
	public static void BodyChange(Renderer body, int modelNumber, bool bodyAllModel = false)
	{

		// Without bodyAllModel the renderer's first material gets the texture. With it, material
		// slot 2 is textured, so a combined model must keep its body material at that index.
		if (!bodyAllModel)
		{
			SetTextureCharacter(body.material,
							Instance.bodyTextures[modelNumber]);
		}
		else
		{
			Material[] bodyMeterial = body.materials;

			SetTextureCharacter(bodyMeterial[2],
							Instance.bodyTextures[modelNumber]);

			body.materials = bodyMeterial;
		}
	}

	//グローブ
	public static void GloveChange(Renderer glove, int modelNumber, bool bodyAllModel = false)
	{
		Material[] gloveMaterial = glove.materials;

		// The glove texture goes to slot 0 on a separate glove renderer and to slot 1 on a
		// combined model.
		if (!bodyAllModel)
		{
			SetTextureCharacter(gloveMaterial[0],
							Instance.gloveTextures[modelNumber]);
		}
		else
		{
			SetTextureCharacter(gloveMaterial[1],
							Instance.gloveTextures[modelNumber]);
		}

		glove.materials = gloveMaterial;
	}

	public static GameObject GetAcceModel(int modelNumber, int acceType)
	{
		return Instance.AcceModelIns(modelNumber, acceType);
	}

	//アクセ
	public static void AcceTextureChange(Renderer acce, int modelNumber, int acceType)
	{
		Material[] acceMaterial = acce.materials;
		for (int i = 0; i < acceMaterial.Length; i++)
		{
			SetTextureCharacter(acceMaterial[i],
							Instance.acceTextures[modelNumber]);
		}
	}

	//InsするのはModelInformatioの役割ではない　とりあえず
	public static GameObject AcceIns(int modelNumber, int acceType, GameObject parentObje, Vector3 localPos, Vector3 localEulerAngles)
	{
		// The prefab is chosen by acceType and the texture by modelNumber. The copy is then placed
		// under parentObje with the given local position and rotation and a scale of one.
		GameObject acceObje = Instance.AcceModelIns(modelNumber, acceType);

		acceObje.transform.SetParent(parentObje.transform);
		acceObje.transform.localPosition = localPos;
		acceObje.transform.localEulerAngles = localEulerAngles;
		acceObje.transform.localScale = Vector3.one;

		return acceObje;
	}

	//Ins
	private GameObject AcceModelIns(int modelNumber, int acceType)
	{

		// The Renderer lookup uses the root's own Renderer if it has one, otherwise the first
		// direct child that has one.
		GameObject insAcceObje = Instantiate(Instance.acceModels[acceType]);

		Renderer acceRenderer = null;

		if (!insAcceObje.GetComponent<Renderer>())
		{
			//Rendererが子にある場合

			for (int i = 0; i < insAcceObje.transform.childCount; i++)
			{
				if (insAcceObje.transform.GetChild(i).GetComponent<Renderer>())
				{
					acceRenderer = insAcceObje.transform.GetChild(i).GetComponent<Renderer>();
					break;
				}
			}
		}
		else
		{
			acceRenderer = insAcceObje.GetComponent<Renderer>();
		}

		AcceTextureChange(acceRenderer, modelNumber, acceType);

		return insAcceObje;
	}

	//靴
	public static void ShoesChange(Renderer shoes, int modelNumber, bool bodyAllModel = false)
	{

		if (!bodyAllModel)
		{
			SetTextureCharacter(shoes.material,
							Instance.shoesTextures[modelNumber]);
		}
		else
		{
			Material[] shoesMeterial = shoes.materials;

			SetTextureCharacter(shoesMeterial[0],
							Instance.shoesTextures[modelNumber]);

			shoes.materials = shoesMeterial;
		}
	}

	//テクスチャ画像を後付けで修正したものを採用しているため、_HighColor_Textなども修正
	public static void SetTextureCharacter(Material material, Texture texture)
	{
		// The same texture goes to the base map, both shade maps, the highlight texture and the
		// highlight mask, so shaded and highlighted areas use the same image as the base.
		material.SetTexture("_BaseMap", texture);
		material.SetTexture("_1st_ShadeMap", texture);
		material.SetTexture("_2nd_ShadeMap", texture);
		material.SetTexture("_HighColor_Tex", texture);
		material.SetTexture("_Set_HighColorMask", texture);
	}
}
