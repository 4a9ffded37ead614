/*
 * Each frame, turns the player's life into three star fill bars and awards one-time score bonuses
 * as life drops. Life 20 and above drives the right star, 10 to 19 the middle, and 1 to 9 the
 * left. Reaching 0 plays the combo tweens, pushes the player's spine upward and refills all three
 * stars.
 */
using UnityEngine;

public class LifeStarControl : MonoBehaviour {

	public UISprite lifeStarR;
	public UISprite lifeStarM;
	public UISprite lifeStarL;
	
	public UILabel combo;
	public UILabel plus;
	
	public TweenAlpha comboAlpha;
	public TweenAlpha plusAlpha;
	
	private int life;
	
	private bool firstStar = false;
	
	private bool secondStar = false;
	
	private bool thirdStar = false;
	
	private int firstModifyScore = 888;
	
	private int secondModifyScore = 1788;
	
	private int thirdModifySocre = 2888;
	
	public TweenRotation comboRotate;
	public TweenScale comboScale;
	public TweenPosition plusPos;
	
	private int lastForce = 50;
	
	private Transform playerSpine;
	
	private PublicSenceData senceData;
	// Use this for initialization
	void Start () {
		
		senceData=Camera.main.GetComponent<PublicSenceData>();
		
	}
	
	// Update is called once per frame
	void Update () {
	
		life = Player.instance.GetLife();
		
		// Life 25 gives a right-star fill of (25 - 20) / 10 = 0.5.
		if(life >= 20)
		{
            lifeStarR.fillAmount = (life - 20) / 10f;
		}
		else if(life >= 10 && life < 20)
		{
            // Life of exactly 10 lands in this branch, so the left-star branch below only sees 1
            // to 9.
            lifeStarM.fillAmount = (life - 10) / 10f;
			// Star flags are only ever set here, never cleared, so each bonus is scored at most
			// once per component.
			if(!firstStar){
				
				plus.text="+"+firstModifyScore;
				ShowLabel.instance.ModifyScoreLabel(firstModifyScore);
				
				plus.gameObject.active=true;
				plusPos.PlayForward();
				plusAlpha.PlayForward();
				// Reverses the plus label's fade one second after it starts.
				Invoke("CancelPlusTween",1f);
				firstStar=true;
			}
		}
		else if(life > 0 && life <= 10)
		{
            lifeStarL.fillAmount = life / 10f;
			if(!secondStar)
			{
				plus.text="+"+secondModifyScore;
				ShowLabel.instance.ModifyScoreLabel(secondModifyScore);
				
				plusPos.PlayForward();
				plusAlpha.PlayForward();
				Invoke("CancelPlusTween",1f);
				secondStar=true;
			}
		}
		
		// The third bonus is scored once, but the impulse, tweens and refill run on every frame
		// life reads 0.
		if(life == 0){
			
			plus.text="+"+thirdModifySocre;
			if(!thirdStar){
				ShowLabel.instance.ModifyScoreLabel(thirdModifySocre);
				thirdStar=true;
			}
			
			playerSpine=senceData.spine;
			// Upward impulse of lastForce (50) on the spine's rigidbody.
			playerSpine.rigidbody.AddForce(new Vector3(0,lastForce,0),ForceMode.Impulse);
			
			combo.gameObject.active=true;
			comboAlpha.PlayForward();
			comboRotate.PlayForward();
			comboScale.PlayForward();
			
			
			plusPos.PlayForward();
			plusAlpha.PlayForward();
			Invoke("CancelPlusTween",1f);
			
			// The combo label fades one second after the plus label.
			Invoke("CancelComboAlpha",2f);
			
			Player.instance.SetLife();
			lifeStarL.fillAmount = 1f;
			lifeStarM.fillAmount = 1f;
			lifeStarR.fillAmount = 1f;

            
		}
	}
	
	private void CancelPlusTween(){
		
		plusAlpha.PlayReverse();
	}
	
	private void CancelComboAlpha()
	{
		comboAlpha.PlayReverse();
	}
}
