/*
 * Pushes a shared texture and tint colour to every renderer under this object through material
 * property blocks, in the editor as well as at runtime. Nested holders are not entered; the tint
 * setter forwards to them instead, so each holder manages only its own part of the hierarchy.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;

[ExecuteInEditMode]
public class PropertyBlockHolder : MonoBehaviour
{
    [SerializeField] private Texture _MainTex;
    [SerializeField] private Color _TintColor = Color.gray;
    
    private int TintColorId;
    private int MainTexId;

    protected List<Renderer> Renderers = new List<Renderer>();
    private List<PropertyBlockHolder> ChildHolders = new List<PropertyBlockHolder>();

    public Color TintColor
    {
        get { return _TintColor; }
        set
        {
            _TintColor = value;
            OverridePropertyToAllRenderers();

            // Only the tint is forwarded to nested holders; a texture change stays on this holder.
            foreach (PropertyBlockHolder child in ChildHolders)
                child.TintColor = value;
        }
    }

    public Texture MainTex
    {
        get { return _MainTex; }
        set
        {
            _MainTex = value;
            OverridePropertyToAllRenderers();
        }
    }
    
    /// <summary>
    /// Runs on inspector changes and from Awake. The ids are fetched before the renderer walk and
    /// the override that use them.
    /// </summary>
    private void OnValidate()
    {
        TintColorId = Shader.PropertyToID("_TintColor");
        MainTexId   = Shader.PropertyToID("_MainTex");
        
        UpdateRenderers();
        OverridePropertyToAllRenderers();
    }

    protected void Awake()
    {
        OnValidate();
    }
    
    protected virtual void UpdateRenderers()
    {
        Renderers.Clear();
        ChildHolders.Clear();
        UpdateRenderers(transform);

        // Nodes without a Renderer added null entries during the walk.
        Renderers.RemoveAll(r => r == null);
    }

    private void UpdateRenderers(Transform node)
    {
        // A nested holder owns its own subtree, its own renderer included, so the walk stops there
        // and the parent reaches it only through ChildHolders.
        PropertyBlockHolder childHolder = node == transform ? null : node.GetComponent<PropertyBlockHolder>();

        if (childHolder)
            ChildHolders.Add(childHolder);
        else
        {
            Renderers.Add(node.GetComponent<Renderer>());
            for (int i = node.childCount - 1; i >= 0; i--)
                UpdateRenderers(node.GetChild(i));
        }
    }

    private void OverridePropertyToAllRenderers()
    {
        var block = new MaterialPropertyBlock();
        
        foreach (var r in Renderers)
        {
            // Reading the current block first keeps other properties already set on the renderer.
            r.GetPropertyBlock(block);
            
            // With no texture assigned, the renderer keeps whatever texture it had; the tint is
            // always written.
            if (_MainTex != null) 
                block.SetTexture(MainTexId, _MainTex);
            
            block.SetColor(TintColorId, _TintColor);
            r.SetPropertyBlock(block);
        }
    }
}
