/*
 * Singleton that builds one button per purchase texture in a scroll view. Clicking a button
 * applies that texture to the preview airplane's renderer and stores it in selectedTexture. Letter
 * slots reach the same preview airplane through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseManager : MonoBehaviour
{
    public static PurchaseManager instance;

    [Header("UI")]
    public RectTransform scrollViewContent;
    public Button textureButtonPrefab;

    [Space]
    public List<PurchaseTextures> textures;
    public PurchaseAirplane airplane;
    public Material selectedTexture;

    private void Awake()
    {
        // The instance is set before the buttons are built; PurchaseLetter reads it in Start,
        // which comes after this Awake.
        InitInstance();

        CreateButtons();
    }

    public void CreateButtons()
    {
        for (int i = 0; i < textures.Count; i++)
            CreateButton(i, textures[i]);
    }

    public void ChooseTexture(int index)
    {
        selectedTexture = textures[index].airplaneTexture;
        airplane.airplaneMeshRenderer.material = selectedTexture;
    }

    private void CreateButton(int index, PurchaseTextures textures)
    {
        Button newButton = Instantiate(textureButtonPrefab, scrollViewContent);
        // Buttons stack downward 150 units apart, starting at -100: index 0 sits at y -100 and
        // index 2 at y -400.
        newButton.GetComponent<RectTransform>().localPosition = new Vector3(0, (index * -150) - 100, 0);
        Image buttonImage = newButton.GetComponentInChildren<Image>();
        // The texture's sprite goes on the child named Image.
        newButton.transform.Find("Image").GetComponent<Image>().sprite = textures.buttonImage;
        // index is a method parameter, so each listener captures its own value.
        newButton.onClick.AddListener(delegate { ChooseTexture(index); });
    }

    private void InitInstance()
    {
        // The first copy becomes the instance, and any later copy destroys its own GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }
}
