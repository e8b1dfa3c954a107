/*
 * Shows collected items as inventory slots that hold an icon and a count. Awake wraps the panel's
 * children as slots, and the static ChangeInventoryObject adds to the count of the slot already
 * showing a sprite, or else takes the first empty slot. If every slot holds another sprite, the
 * call does nothing. ShowBubble shows the localized name of a slot's item next to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class CUIinventory : MonoBehaviour
	{
		static CUIinventory Instance;
		//--

		CInventoryUIObject[]	inventoryUI_list;
		public GameObject	inventory_panel;

		void Awake()
		{
			Instance = this;

			// The last two children of the panel are left out; only the ones before them become
			// slots.
			inventoryUI_list = new CInventoryUIObject[ inventory_panel.transform.childCount - 2 ];
			for(int i = 0 ; i < inventoryUI_list.Length ; ++i)
			{
				Transform temp = inventory_panel.transform.GetChild( i );
				inventoryUI_list[i] = new CInventoryUIObject( temp.gameObject );
			}
		}
		// Use this for initialization
		void Start ()
		{

		}

		public static void ChangeInventoryObject(Sprite _sprite,int _count)
		{
			if(Instance == null)
				return;
			if(_sprite == null)
				return;
			for( int i = 0 ; i < Instance.inventoryUI_list.Length ; ++i)
			{
				CInventoryUIObject slot = Instance.inventoryUI_list[i];
				if(slot.getIconSprite() == _sprite)
				{
					slot.changeCount(_count);
					return;
				}
			}
			
			for( int i = 0 ; i < Instance.inventoryUI_list.Length ; ++i)
			{
				CInventoryUIObject slot = Instance.inventoryUI_list[i];
				if(slot.getIconSprite() == null)
				{
					slot.setIconSprite(_sprite);
					slot.changeCount(_count);
					return;
				}
			}
		}

		public void ShowBubble(int i)
		{
			Sprite sprite = inventoryUI_list[i].getIconSprite();
			// The sprite's name is used as the text key for the bubble.
			string key = TextReplaceController.GetTextByKey( sprite.name );
			
			BubbleInfo info = new BubbleInfo(
				key,
				inventoryUI_list[i].getPosition() - new Vector2(1.5f,0.4f),
				null,
				null,
				E_PEOPLE_TYPE.E_TIME 
				);
			
			GetComponent<CBubble>().ShowBubble( info );
		}
	}

	class CInventoryUIObject
	{
		GameObject	base_image;
		Text		count_text;
		ParticleSystem flash;
		Image		icon_image;
		int			count;


		public CInventoryUIObject( GameObject _base_image )
		{
			base_image = _base_image;
			// Takes the second Image found under the slot as the icon; the first found is not used
			// for it.
			icon_image = base_image.GetComponentsInChildren<Image>()[1];
			count_text = base_image.GetComponentInChildren<Text>();
			flash = base_image.GetComponentInChildren<ParticleSystem>();
			count = 0;
			setIconSprite(null);
			// A slot stays hidden until its first changeCount, which shows it and plays its flash.
			base_image.SetActive (false);
		}
		public void changeCount( int add )
		{
			count += add;
			count_text.text = count.ToString();
			base_image.SetActive( true );
			flash.Play();
		}
		public Sprite getIconSprite()
		{
			return  icon_image.sprite;
		}
		public void setIconSprite(Sprite _sprite)
		{
			icon_image.sprite = _sprite;
		}
		public Vector2 getPosition()
		{
			return base_image.transform.position;
		}
	}

}
