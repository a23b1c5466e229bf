/*
 * Holds the keys for the sprites, sounds, material and effects used by the game controls, plus
 * helpers that skin a button and manage one shared resource library. Every key except
 * SPRITE_BG_DOWN starts as null, so each must be assigned before it is used to look anything up.
 * The three resource methods all pass the same library name, "GameControlStructure", to the
 * ResourceManager singleton, so they work on one shared collection: addResource puts objects into
 * it, getResource reads one back by key, and clearResource empties it.
 */
using UnityEngine;
using UnityEngine.UI;

using Utility;

namespace Public
{
	internal sealed class CGameControlResources 
	{
		public static string CALSS_NAME;

		public static string SOUND_ADD;
		public static string SOUND_LESS;
		public static string SOUND_CANCEL;
		public static string SOUND_DOWN;
		public static string SOUND_AUTO_START;
		public static string SOUND_AUTO_END;
		public static string SOUND_HELP;
		public static string SOUND_BRUSH;
		public static string MATERIAL_FLOWING;
		/// <summary>
		/// This is the only key with an initial value; reading any other key before it is assigned
		/// gives null.
		/// </summary>
		public static string SPRITE_BG_DOWN 		        = "bg_down";
		public static string SPRITE_BG_SMALL_TYPE1;
		public static string SPRITE_CHAR_WORDY_COMMA;
		public static string SPRITE_CHAR_WORDY_DIVISION;
		public static string SPRITE_CHAR_WORDY_0;
		public static string SPRITE_CHAR_WORDY_1;
		public static string SPRITE_CHAR_WORDY_2;
		public static string SPRITE_CHAR_WORDY_3;
		public static string SPRITE_CHAR_WORDY_4;
		public static string SPRITE_CHAR_WORDY_5;
		public static string SPRITE_CHAR_WORDY_6;
		public static string SPRITE_CHAR_WORDY_7;
		public static string SPRITE_CHAR_WORDY_8;
		public static string SPRITE_CHAR_WORDY_9;
		public static string SPRITE_BUTTON_PLAY1;
		public static string SPRITE_BUTTON_PLAY2;
		public static string SPRITE_BUTTON_PLAY3;
		public static string SPRITE_BUTTON_SPIN1;
		public static string SPRITE_BUTTON_SPIN2;
		public static string SPRITE_BUTTON_SPIN3;
		public static string SPRITE_BUTTON_STOP1;
		public static string SPRITE_BUTTON_STOP2;
		public static string SPRITE_BUTTON_STOP3;
		public static string SPRITE_BUTTON_AUTO1;
		public static string SPRITE_BUTTON_AUTO2;

		public static string SPRITE_BUTTON_FREE1;
		public static string SPRITE_CHAR_FREE_0;
		public static string SPRITE_CHAR_FREE_1;
		public static string SPRITE_CHAR_FREE_2;
		public static string SPRITE_CHAR_FREE_3;
		public static string SPRITE_CHAR_FREE_4;
		public static string SPRITE_CHAR_FREE_5;
		public static string SPRITE_CHAR_FREE_6;
		public static string SPRITE_CHAR_FREE_7;
		public static string SPRITE_CHAR_FREE_8;
		public static string SPRITE_CHAR_FREE_9;
		public static string SPRITE_CHAR_FREE_X;
		public static string GAMEOBJECT_FREE_SPIN_BUTTON_FX;
		public static string GAMEOBJECT_AUTO_SPIN_BUTTON_FX;

		public static string SPRITE_WORD_WIN;
		public static string SPRITE_BG_SMALL_TYPE2;

		public static string SPRITE_BAR_MISSION_1;
		public static string SPRITE_BAR_MISSION_2;
		public static string SPRITE_BAR_MISSION_3;
		public static string SPRITE_BAR_MISSION_WORD_0;
		public static string SPRITE_BAR_MISSION_WORD_1;
		public static string SPRITE_BAR_MISSION_WORD_2;
		public static string SPRITE_BAR_MISSION_WORD_3;
		public static string SPRITE_BAR_MISSION_WORD_4;
		public static string SPRITE_BAR_MISSION_WORD_5;
		public static string SPRITE_BAR_MISSION_WORD_6;
		public static string SPRITE_BAR_MISSION_WORD_7;
		public static string SPRITE_BAR_MISSION_WORD_8;
		public static string SPRITE_BAR_MISSION_WORD_9;
		public static string SPRITE_BAR_MISSION_WORD_PERCENTAGE;
		public static string SPRITE_HOURGLASS;
		public static string SPRITE_UI_MISSION_COMPLETE;
		public static string SPRITE_ICON_MISSION;
		public static string SPRITE_CHAR_MISSION_COLON;
		public static string SPRITE_CHAR_MISSION_0;
		public static string SPRITE_CHAR_MISSION_1;
		public static string SPRITE_CHAR_MISSION_2;
		public static string SPRITE_CHAR_MISSION_3;
		public static string SPRITE_CHAR_MISSION_4;
		public static string SPRITE_CHAR_MISSION_5;
		public static string SPRITE_CHAR_MISSION_6;
		public static string SPRITE_CHAR_MISSION_7;
		public static string SPRITE_CHAR_MISSION_8;
		public static string SPRITE_CHAR_MISSION_9;
		public static string EFFECT_BAR;
		public static string SPRITE_WORD_BET;
		public static string SPRITE_BUTTON_ADD1;
		public static string SPRITE_BUTTON_ADD2;
		public static string SPRITE_BUTTON_ADD3;
		public static string SPRITE_BUTTON_SUBTRACT1;
		public static string SPRITE_BUTTON_SUBTRACT2;
		public static string SPRITE_BUTTON_SUBTRACT3;

		public static string SPRITE_BG_SMALL_TYPE3;
		public static string SPRITE_WORD_DOUBLE_BET;

		public static string SPRITE_BUTTON_BET1;
		public static string SPRITE_BUTTON_BET2;
		public static string SPRITE_BUTTON_BET3;
		public static string SPRITE_BUTTON_FRFT1;
		public static string SPRITE_BUTTON_FRFT2;
		public static string SPRITE_BUTTON_BOTH1;
		public static string SPRITE_BUTTON_BOTH2;
		public static string SPRITE_BUTTON_RIGHT1;
		public static string SPRITE_BUTTON_RIGHT2;
		public static string SPRITE_BUTTON_INFO1;
		public static string SPRITE_BUTTON_INFO2;
		public static string SPRITE_WORD_FREE_BET;
		public static string SPRITE_MISSION_FREE_SPIN_BG;
		public static string SPRITE_MISSION_FREE_SPIN;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_0;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_1;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_2;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_3;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_4;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_5;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_6;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_7;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_8;
		public static string SPRITE_CHAR_FREE_SPIN_COUNT_9;

		/// <summary>
		/// Replaces the button's whole sprite set for its Sprite Swap states and makes the
		/// highlighted sprite the image shown at rest. Pressed and disabled default to null, so a
		/// call that passes only the highlighted sprite also clears any pressed or disabled sprites
		/// set earlier.
		/// </summary>
		public static void setButtonSprite(Button _btn,
										   Sprite _highlightedSprite,
										   Sprite _pressedSprite = null,
										   Sprite _disabledSprite = null)
		{
			// A null button makes the call do nothing, with no error.
			if (null != _btn)
			{
				// The SpriteState is built fresh, not read from the button, so the new values
				// replace the old set rather than merge with it.
				SpriteState _spriteState = new SpriteState();
				_spriteState.highlightedSprite  = _highlightedSprite;
				_spriteState.pressedSprite 		= _pressedSprite;
				_spriteState.disabledSprite  	= _disabledSprite;
				_btn.spriteState 				= _spriteState;
				// The resting image uses the highlighted sprite too, so the normal and highlighted
				// looks match unless the image's sprite is changed later.
				_btn.image.sprite 				= _highlightedSprite;
				// Resizes the image's RectTransform to the pixel size of the sprite just set, so a
				// change of sprite can also change the button's on-screen size.
				_btn.image.SetNativeSize();
			}
		}

		/// <summary>
		/// Object resolves to UnityEngine.Object here, so callers must cast the result to the type
		/// they expect, such as Sprite or GameObject.
		/// </summary>
		public static Object getResource(string _sResourceKey)
		{
			return ResourceManager.getInstance().GetObject( "GameControlStructure", _sResourceKey );
		}

		/// <summary>
		/// Adds the GameObject's contents to the shared library, which makes them reachable by key
		/// through getResource.
		/// </summary>
		public static void addResource(GameObject _goResource)
		{
			ResourceManager.getInstance().AddResourceLibrary( "GameControlStructure", _goResource );
		}

		/// <summary>
		/// Empties the shared library, so getResource calls made after this read from whatever is
		/// added next.
		/// </summary>
		public static void clearResource()
		{
			ResourceManager.getInstance().ClearGallery( "GameControlStructure" );
		}
	}
}
