/*
 * Paints the oil pattern from OilArea.OilAreas into a texture once on Start, then matches the oil
 * button sprite and the oil object's visibility to the saved setting. The button handler flips
 * that setting between 0 and 1, saves it and reapplies it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MeshCheck : MonoBehaviour
{
    [SerializeField] private GameObject oilObject = null;
    [SerializeField] private Image oilButtonImage = null;
    [SerializeField] private List<Sprite> oilButtonSpriteList = null;

    [SerializeField] private Texture2D texture2D = null;
    [SerializeField] private Color oilColor = Color.black;

    /// - 色のセット
    /// - ここでやらなくてもいいかもしれないが、取り敢えずやる
    private void Initialize()
    {
        //  オイルの状態に応じて切り替える
        oilButtonImage.sprite = oilButtonSpriteList[SaveData.OilButtonConfig];

        // Only setting 1 shows the oil object; the same value indexes the sprite list.
        bool active = SaveData.OilButtonConfig == 1;
        oilObject.gameObject.SetActive(active);
    }
    void Start()
    {
        Draw();
        Initialize();
    }

    /// - 画像
    private void Draw()
    {
        int pixelWidth = texture2D.width;
        int pixelHeight = texture2D.height;

        float[][] areas = OilArea.OilAreas;
        //  ここをエリアから取得
        int areaX = areas[0].Length;
        int areaZ = areas.Length;

        // Integer division: 256 pixels over 10 cells gives 25 each, leaving the last 6 pixels
        // unpainted.
        int massPixelX = pixelWidth / areaX;
        int massPixelZ = pixelHeight / areaZ;

        Color[] colors = null;
        for (int pixelZ = 0; pixelZ < areaZ; pixelZ++)
        {
            for (int pixelX = 0; pixelX < areaX; pixelX++)
            {
                colors = ColorSet(areas[pixelZ][pixelX], massPixelX, massPixelZ);
                // Row 0 of the areas goes to the top of the texture, since texture y grows upward.
                texture2D.SetPixels(massPixelX * pixelX, massPixelZ * (areaZ - 1 - pixelZ), massPixelX, massPixelZ, colors);
            }
        }
        texture2D.Apply();

    }

    private Color[] ColorSet(float massNumber, int massPixelX, int massPixelZ)
    {
        Color[] colors = new Color[massPixelX * massPixelZ];
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = oilColor;
            // A cell value of 9 gives alpha 0.9, and 0 is fully transparent.
            colors[i].a = massNumber * 0.1f;
        }

        return colors;
    }

    public void OilActiveChangeButton()
    {
        SaveData.OilButtonConfig = SaveData.OilButtonConfig == 1 ? 0 : 1;
        PlayerPrefs.Save();

        Initialize();
    }
}
