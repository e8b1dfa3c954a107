/*
 * Stacks menu panels through a Parent link, so only the top panel of a chain takes input. Open
 * disables the parent's buttons and marks it as having an open child; Close reverses this. Panels
 * without a parent are roots: they ignore Close and Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace game
{
	public class Panel : MonoBehaviour
	{
		public GameObject ButtonHolder;

		[HideInInspector] 
		public UnityEngine.Events.UnityEvent SetCustomButtonInteraction = new UnityEvent();

		/// <summary>
		/// A panel counts as current only while it is active and has no open child panel.
		/// </summary>
		public bool IsCurrent {  get { return gameObject.activeSelf && ! _isChildActive; } }

		bool _isChildActive = false;

		[SerializeField]
		Panel Parent;

		public bool IsIgnoreEsc;

		void Awake()
		{
			_isChildActive = false;
			_selfButtons = ( ButtonHolder ? ButtonHolder : gameObject ).GetComponentsInChildren<Button>() ?? new Button[0];
		}

		void Update()
		{
			if( !Parent || ! IsCurrent || IsIgnoreEsc )
				return;

			if(Input.GetKeyDown(KeyCode.Escape))
				Close();
		}


		public void Open()
		{
			// A child opens only from a parent that is current, so two children of one parent
			// cannot be open at once.
			if( Parent && !Parent.IsCurrent )
				return;

			if(Parent)
			{
				Parent._isChildActive = true;
				Parent.SetSelfButtonInteraction( false );
			}
			SetSelfButtonInteraction( true );
			
			gameObject.SetActive( true );
		}
		public void Close()
		{
			if( ! IsCurrent || !Parent )
				return;
			gameObject.SetActive( false );
			SetSelfButtonInteraction( false );


			if(Parent)
			{
				Parent._isChildActive =false;
				Parent.SetSelfButtonInteraction(true);
				Parent.gameObject.SetActive(true);
			}
		}

		Button[] _selfButtons;

		void SetSelfButtonInteraction( bool isOn )
		{
			// Covers a call reaching a panel whose Awake has not yet run.
			if(_selfButtons == null)
				Awake();

			foreach(var b in _selfButtons)
				b.interactable = isOn;

			if(isOn)
				SetCustomButtonInteraction.Invoke();
		}
	}
}
