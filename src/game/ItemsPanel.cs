/*
 * Base class for panels of hoverable item images with a tip. A subclass registers named child
 * groups with AddGroup and then calls PanelAwake, which fills each group from that child. The
 * first group becomes Items, the list that mouse events are matched against. Mouse handlers turn
 * an image into its index and pass it to the virtual hooks that subclasses override.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using game;

namespace game{
    
	public abstract class ItemsPanel : MonoBehaviour
	{
        
		List<KeyValuePair<string,List<Image>>> GroupsAndNames = new List<KeyValuePair<string, List<Image>>>();
		protected List<UnityEngine.UI.Text> TipTexts = new List<Text>();
		protected List<UnityEngine.UI.Image> Items;
		protected GameObject Tip;
		public float itemSize;
        
		protected void AddGroup(string name, List<UnityEngine.UI.Image> group)
		{
			GroupsAndNames.Add( 
					new KeyValuePair<string, List<Image>>( 
						name, 
						group ) );
		}
        
		protected void PanelAwake()
		{
			// Groups whose child is not found stay empty.
			foreach(var i in GroupsAndNames)
			{
				Transform trans = this.transform.Find(i.Key);

				if(trans != null)
					i.Value.AddRange( trans.GetComponentsInChildren<Image>() );
			}

			Transform tr = this.transform.Find("Tip");

			this.Tip = tr.gameObject;

			TipTexts.AddRange( tr.GetComponentsInChildren<Text>() );

			// Starts with the tip hidden.
			OnMouseExit();

			if(GroupsAndNames.Count > 0)
				Items = GroupsAndNames[0].Value;

			// The registrations are cleared, so later PanelAwake calls fill only groups added
			// again.
			GroupsAndNames.Clear();
		}

		protected bool isFirstEnable = true;
		void OnEnable()
		{
			// The first enable is skipped because Start runs PanelOnEnable once; later enables
			// call it directly.
			if(isFirstEnable)
			{
				return;
			}
			else
			{
				PanelOnEnable();
			}
		}
		internal virtual void PanelOnEnable()
		{
		}

		void Start()
		{
			isFirstEnable = false;
			PanelOnEnable();
		}

		int lastIndex;

		public void OnMouseExitImage()
		{
			OnMouseExit();
			PanelOnMouseExit();
		}

		public void OnMouseDownImage( Image curent )
		{
			int index = getIndexByImage( curent );
			if(index < 0)
				return;
			PanelOnMouseDown(index);
		}
		internal virtual void PanelOnMouseDown(int index)
		{
		}

		public void OnMouseOverImage( Image curent )
		{
			int index = getIndexByImage( curent );
			if(index < 0)
				return;

			// Moving straight from one item to another runs the exit handling first, so the tip is
			// hidden before it is shown at the new item.
			if(lastIndex != index)
			{
				OnMouseExit();
			}
			ShowTip(curent.transform.position); 
			PanelOnMouseOver(index);
			lastIndex = index;
		}
		internal virtual void PanelOnMouseOver(int index)
		{
		}

		internal virtual void PanelOnMouseExit()
		{}
		
		#region private methods
		int getIndexByImage( Image image )
		{
			for(int i = 0; i < Items.Count; i++)
			{
				if( Items[i] == image )
					return i;
			}
			// Images outside Items, including those in other registered groups, give -1 and are
			// ignored by the callers.
			return -1;
		}
		#endregion
        
        #region internal methods
		virtual internal void ShowTip( Vector3 position )
		{

			if(this.Tip == null)
				return;

			this.Tip.transform.position =   position;
			this.Tip.gameObject.SetActive( true );
		}

		virtual internal void OnMouseExit()
		{
			this.Tip.gameObject.SetActive( false );
			PanelOnMouseExit();
		}
        #endregion
    }
}
