/*
 * Gives access to a SpritePreload object holding sprite arrays and currency icons. Get returns one
 * found in the scene, or else instantiates one from the Resources prefab.
 */
using Entities;
using UnityEngine;

namespace Preload
{
	public class SpritePreload : MonoBehaviour
	{
		public Sprite[] plants;
		public Sprite[] brokenPlants;
		public Sprite[] plantIcons;
		public Sprite[] plantSeeds;

        public Sprite iconCoin;
        public Sprite iconHongbaobi;

		public static SpritePreload Get()
		{
			var result = FindObjectOfType<SpritePreload>();
			if (result == null)
			{
				var spritePreloadPrefab =
					Instantiate(Resources.Load<GameObject>("Prefabs/Preload/SpritePreload"));
				spritePreloadPrefab.name = "SpritePreload";
				result = spritePreloadPrefab.GetComponent<SpritePreload>();
			}

			return result;
		}
        
        public Sprite GetIconMoneyMode()
        {
            // A moneyMode of 0 picks the coin icon, and any other value picks the other icon.
            if (UserData.Current.moneyMode == 0)
            {
                return iconCoin;
            }
            else
            {
                return iconHongbaobi;
            }
        }
    }
}
