/*
 * Draws the current level number as digit sprites and, unless IsSpecialUI is set, shows the
 * level's in-game description text.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class InGameLevelDescriptionUiScript : MonoBehaviour
{
    public GameObject goLevelTitile;
    public GameObject goLevelTitile_Extra;
    public bool IsSpecialUI;
    public Sprite[] Nums;
    

    
    public Text text;
    public Image[] imgs;

    void Awake()
    {
        goLevelTitile.SetActive(true);
        string level = (GameManager.CurrentLevel + 1).ToString();
        if(GameManager.CurrentExtraLevel != null)
        {
            // The extra level's number comes from the second entry of CurrentExtraLevel, and it
            // takes priority over a festival level.
            level = (GameManager.CurrentExtraLevel[1] + 1).ToString() ;
        }
        else if(GameManager.CurrentFestivalLevel > -1)
        {
            level = (GameManager.CurrentFestivalLevel + 1).ToString();
        }
        
        // Each image shows one digit, left to right; level 12 puts Nums[1] and Nums[2] in the
        // first two images and hides the rest.
        for(int i=0;i<imgs.Length;i++){
            
            if (i < level.Length)
            {
            imgs[i].gameObject.SetActive(true);
            imgs[i].sprite = Nums[int.Parse(level[i].ToString())];
            imgs[i].SetNativeSize();
            }else{
                imgs[i].gameObject.SetActive(false);
            }
        }
        if(!IsSpecialUI){
             text.text = GameManager.CurrentLevelInfo.InGameDescription.Text;
        }
        
    }



}
