/*
 * Shows one child of the "3D" object at a time, chosen from a dropdown of the children's names,
 * and turns it with the arrow keys. It also replaces that child's main texture with an image read
 * from disk when the file is newer than the last check. The lists models, modelsProperty and
 * lastChecks run in parallel by child position, and curentModel picks the entry that every method
 * works on.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Helper3D : MonoBehaviour
{
    private List<Transform> models;
    private int curentModel;
    private List<PropertyBlockHolder> modelsProperty;
    private List<DateTime> lastChecks;
    private Text UsingTextures;
    private string subDirName = "assets/textures/";

    private void Start()
    {
        Transform _models = GameObject.Find("3D").transform;
        models = new List<Transform> (_models.childCount);
        var names = new List<string>(_models.childCount);
        modelsProperty = new List<PropertyBlockHolder>(_models.childCount);
        lastChecks = new List<DateTime>(_models.childCount);
        for (int i=0; i < _models.childCount; i++)
        {
            // MinValue makes the first check for each model load any matching file, whatever its
            // write time.
            lastChecks.Add(DateTime.MinValue);
            models.Add( _models.GetChild(i));
            names.Add(models[i].name);
            modelsProperty.Add(_models.GetChild(i).GetChild(0).GetComponent<PropertyBlockHolder>());
        }

        // UsingTextures
        UsingTextures = GameObject.Find("UsingTextures").GetComponentInChildren<Text>();

        // Dropdown
        Dropdown dd = GetComponentInChildren<Dropdown>();
        dd.AddOptions(names);
        dd.onValueChanged.AddListener((int index) => { showModel(index); });
        dd.value = 0;
        // Setting value to 0 invokes no listener when the dropdown already holds 0, so the first
        // model is shown directly; since curentModel is still 0, it is hidden and then shown
        // again.
        showModel(0);
    }

    private void Update()
    {
        if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
        {
            // Left turns at +40 degrees per second and right at -40; if both keys are held, left
            // wins.
            float v = (Input.GetKey(KeyCode.LeftArrow) ? 40f : -40f);
            models[curentModel].localRotation *= Quaternion.Euler(0, v * Time.deltaTime, 0);
        }
    }

    private void showModel(int index)
    {
        models[curentModel].gameObject.SetActive(false);
        models[index].gameObject.SetActive(true);
        curentModel = index;
        checkTextures();

        var textureName = modelsProperty[curentModel].MainTex.name;
        UsingTextures.text = textureName;
    }

    /// <summary>
    /// loading new textures from disk, if changed
    /// </summary>
    private void checkTextures()
    {
        if (modelsProperty == null)
            return;

        var newTexture = LoadNewTexture(
            modelsProperty[curentModel].MainTex.name,
            lastChecks[curentModel], 100f, true);
        if (newTexture)
        {
            modelsProperty[curentModel].MainTex = newTexture;
        }
        // The time is stored even when nothing was loaded, so a file is reloaded only if it is
        // written after this moment.
        lastChecks[curentModel] = DateTime.Now;

    }

    private Texture LoadNewTexture(string fileName, DateTime lastCheck, float PixelsPerUnit = 100.0f, bool isMinimazed = true)
    {
        byte[] fileData;
        string fullFileName = subDirName + fileName;

        if (!File.Exists(fullFileName + ".jpg") && !File.Exists(fullFileName + ".png"))
        {
            return null;
        }

        // When both files exist, the .jpg one is used.
        fullFileName += File.Exists(fullFileName + ".jpg") ? ".jpg" : ".png";
        if (File.GetLastWriteTime(fullFileName) < lastCheck)
        {
            return null;
        }

        fileData = File.ReadAllBytes(fullFileName);
        // LoadImage resizes the texture to the decoded image, so the 4×4 size does not last; the
        // last argument chooses whether a mipmap chain is made.
        var tex = new Texture2D(4, 4, TextureFormat.DXT1, isMinimazed);
        tex.name = fileName;
        if (tex.LoadImage(fileData))
        {
            return tex;
        }
        return null;
    }
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            checkTextures();
        }
    }
}
