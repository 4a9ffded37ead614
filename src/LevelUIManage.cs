/*
 * Shows a level entry's earned stars. It parses the number in levelNum, reads that level's saved
 * star count, hides all three stars and then shows them cumulatively, so 2 stars lights bottom and
 * middle.
 */
using UnityEngine;

public class LevelUIManage : MonoBehaviour {
    public UISprite starTop;
    public UISprite starMiddle;
    public UISprite starBottom;
    public UILabel levelNum;
    private float starNum;
    
    void Start() {
        starNum = GameVar.GetLevelStarCount(int.Parse(levelNum.text));
        starBottom.gameObject.active = false;
        starMiddle.gameObject.active = false;
        starTop.gameObject.active = false;

        if(starNum >= 1) {
            starBottom.gameObject.active = true;
        }
        if(starNum >= 2) {
            starMiddle.gameObject.active = true;
        }
        if(starNum >= 3) {
            starTop.gameObject.active = true;
        }
    }
   
    void Update() {
    }
}
