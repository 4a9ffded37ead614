/*
 * Loads comma-separated config tables from Resources text assets into static dictionaries keyed by
 * each row's id column, and answers lookups over them. ReadDataTable runs every reader once. Each
 * reader splits the text into lines with a piece cap, skips the header row, splits each line on
 * commas and parses fields by column position, with special handling for some blank or short rows.
 * The lottery reader also uses the saved log-in time and prize to load one 14-row block per day,
 * and resets daily counters when the day changes. GetRewardNum and GetTaskDesc read the loaded
 * dictionaries, so they depend on ReadDataTable having run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class ReadConfigTable
{
	
	/// <summary>
	/// PayPropInfo equals PAY_PROP_BASE; both values are tied to the id ranges described below.
	/// </summary>
	public enum InfoType{
		CoinInfo = 6000,				//金币信息
		PayPropInfo = 12001				//充值产品信息	
	};
	/* Different Config Table index
	 * 0~2000				    is other infomation
	 * 2001~2100			    is weapon infomation
	 * 4001~5000			    is playerLevel infomation
	 * 5001~6000			    is gameLevel infomation
	 * 6001~7000			    is coin Infomation
	 */
	private const int WEAPON_ID_BASE = 2001;
	
	/// <summary>
	/// Number of rows in each lottery prize block; ReadLotteryInfo loads exactly one block of this
	/// size.
	/// </summary>
	private const int prizeNumber = 14;
	

	
	public const int PAY_PROP_BASE = 12001;			//充值道具信息基数
	
	/// <summary>
	/// Both values are set by ReadLotteryInfo: the 1-based position of the big-reward row within
	/// the loaded block, and that row's id.
	/// </summary>
	private static int bigRewardNum;
	private static int prizeKey;
	
	private static bool isRead = false;
	
	/// <summary>
	/// Every table uses Dictionary.Add keyed by id, which throws on a repeated id; so ids in each
	/// file must be unique, and each reader can run only once per process.
	/// </summary>
	private static Dictionary < int , CombinInfo > combinInfoDict = new Dictionary<int,CombinInfo>(17);
	private static Dictionary < int , WeaponInfo > weaponInfoDict = new Dictionary<int,WeaponInfo>();
	private static Dictionary < int , PropInfo > propInfoDict = new Dictionary<int,PropInfo>();
	private static Dictionary < int , CoinInfo > coinInfoDict = new Dictionary<int,CoinInfo>();
	private static Dictionary < int , LotteryInfo> lotteryInfoDict = new Dictionary<int, LotteryInfo>();	
	private static Dictionary < int , LevelRewardInfo > levelRewardInfoDict = new Dictionary<int,LevelRewardInfo>();
	private static Dictionary < int , PlayerLevelInfo > playerLevelInfoDict = new Dictionary<int,PlayerLevelInfo>();
	private static Dictionary < int , GameLevelInfo > gameLevelInfoDict = new Dictionary<int,GameLevelInfo>();
	private static Dictionary < int , SmallGameRewardInfo > sGameRewardInfoDict = new Dictionary<int,SmallGameRewardInfo>();
	private static Dictionary < int , AchvInfo > achvInfoDict = new Dictionary<int, AchvInfo>();
	
	private static Dictionary <int , TaskInfo > taskInfoDict = new Dictionary<int , TaskInfo>();
	
	private static Dictionary <int , MultipleInfo> multiInfoDict = new Dictionary<int , MultipleInfo> ();
	
	private static Dictionary <int ,PayPropInfo> payPropInfoDict = new Dictionary<int,PayPropInfo>();
	
	/// <summary>
	/// Filled at the end of ReadWeaponInfo, mapping each weapon's image name to its id.
	/// </summary>
	public static Dictionary < string , int > weaponImgToID = new Dictionary<string , int> ();
	
	public static Dictionary< int , CombinInfo > CombinInfoDict {
		get {
			return combinInfoDict;
		}
		set {
			combinInfoDict = value;
		}
	}
	
	public static Dictionary< int , WeaponInfo > WeaponInfoDict {
		get {
			return weaponInfoDict;
		}
		set {
			weaponInfoDict = value;
		}
	}
	
	public static Dictionary< int , PropInfo > PropInfoDict {
		get {
			return propInfoDict;
		}
		set {
			propInfoDict = value;
		}
	}
	
	public static Dictionary< int , CoinInfo > CoinInfoDict {
		get {
			return coinInfoDict;
		}
		set {
			coinInfoDict = value;
		}
	}
	
	public static Dictionary< int , LotteryInfo > LotteryInfoDict {
		get {
			return lotteryInfoDict;
		}
		set {
			lotteryInfoDict = value;
		}
	}
	
	public static int BigRewardNum { 
		get { return bigRewardNum; }
		set { bigRewardNum = value; }
	}
	
	public static int PrizeKey {
		get { return prizeKey; }
		set { prizeKey = value; }
	}
	
	public static Dictionary< int , LevelRewardInfo > LevelRewardInfoDict {
		get {
			return levelRewardInfoDict;
		}
		set {
			levelRewardInfoDict = value;
		}
	}
	
	public static Dictionary< int , PlayerLevelInfo > PlayerLevelInfoDict {
		get {
			return playerLevelInfoDict;
		}
		set {
			playerLevelInfoDict = value;
		}
	}
	
	public static Dictionary< int , GameLevelInfo > GameLevelInfoDict {
		get {
			return gameLevelInfoDict;
		}
		set {
			gameLevelInfoDict = value;
		}
	}
	public static Dictionary< int , SmallGameRewardInfo > SGameRewardInfoDict {
		get {
			return sGameRewardInfoDict;
		}
		set {
			sGameRewardInfoDict = value;
		}
	}
	
	public static Dictionary< int , AchvInfo > AchvInfoDict {
		get {
			return achvInfoDict;
		}
		set {
			achvInfoDict = value;
		}
	}
	
	public static Dictionary< int , TaskInfo > TaskInfoDict {
		get {
			return taskInfoDict;
		}
		set {
			taskInfoDict = value;
		}
	}
	
	public static Dictionary< int , MultipleInfo > MultiInfoDict {
		get {
			return multiInfoDict;
		}
		set {
			multiInfoDict = value;
		}
	}
	
	public static Dictionary < int , PayPropInfo > PayPropInfoDict {
		get {
			return payPropInfoDict;
		}
		set {
			payPropInfoDict = value;
		}
	}
	
	public static void ReadDataTable()
	{
		// The flag is set before any reader runs, so if one throws partway, the later tables stay
		// empty and further calls return at once.
		if(isRead){
			return;
		}
		isRead = true;
		ReadCombinInfo();
		ReadWeaponInfo();
		ReadPropInfo();
		ReadCoinInfo();
		ReadLotteryInfo();
		ReadLevelRewardInfo();
		ReadPlayerLevelInfo();
		ReadGameLevelInfo();
		ReadSmallGameInfo();
		ReadAchvInfo();
		ReadTaskInfo();
		ReadMultiInfo();
		ReadPayPropInfo();
	}

	///
	///读取合成道具信息 
	/// 
	public static void ReadCombinInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/CombinTable" , typeof(TextAsset));
		int num = 18;
		char[] charlist = new char[]{ '\n', '\r' };
		// Split with a count returns at most that many pieces, and any text past the limit stays
		// unsplit in the last piece. The loop starts at 1 to skip the header line.
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries );
		char[] charlist2 = new char[]{ ',' , '"' , '\r' };
		
		for(int i = 1 ; i < temp.Length ; i++)
		{
			// Quote marks and carriage returns also act as separators and empty pieces are
			// dropped, so quoted numbers parse; the eight fields are read by position.
			string[] temp2 = temp[i].Split(charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			CombinInfo info = new CombinInfo();
			info.id = int.Parse( temp2[0] );
			info.item1ID = int.Parse( temp2[1] );
			info.item2ID = int.Parse( temp2[2] );
			info.item3ID = int.Parse( temp2[3] );
			info.item1Num = int.Parse ( temp2[4] );
			info.item2Num = int.Parse ( temp2[5] );
			info.item3Num = int.Parse ( temp2[6] );
			info.coinPrice = int.Parse ( temp2[7] );
			
			combinInfoDict.Add( info.id , info );
		}
	}
	
	///
	/// 武器道具表读取
	/// 
	public static void ReadWeaponInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/WeaponTable" , typeof(TextAsset));
		int num = 76;
		char[] charlist = new char[]{ '\n', '\r' };
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries );
		char[] charlist2 = new char[]{ ',' };
		
		for( int i = 1 ; i < temp.Length ; ++i ){
			// Empty pieces are kept here, so every column stays at its position and a blank cell
			// can be detected below.
			string [] temp2 = temp[i].Split ( charlist2 );
			WeaponInfo info = new WeaponInfo();
			int index = 0;
			info.id = int.Parse ( temp2[index++] );
			info.name = temp2[index++];
			info.type = int.Parse ( temp2[index++] );
			info.price = int.Parse ( temp2[index++] );
			info.gem = int.Parse ( temp2[index++] );
			info.attackLv1 = float.Parse ( temp2[index++] );
			info.attackLv2 = float.Parse ( temp2[index++] );
			info.attackLv3 = float.Parse ( temp2[index++] );
			info.frequenceLv1 = float.Parse ( temp2[index++] );
			info.frequenceLv2 = float.Parse ( temp2[index++] );
			info.frequenceLv3 = float.Parse ( temp2[index++] );
			info.rangeLv1 = float.Parse ( temp2[index++] );
			info.rangeLv2 = float.Parse ( temp2[index++] );
			info.rangeLv3 = float.Parse ( temp2[index++] );
			info.priceLv2 = int.Parse ( temp2[index++] );
			info.priceLv3 = int.Parse ( temp2[index++] );
			info.maxNumber = int.Parse ( temp2[index++] );
			info.firstPerson = int.Parse ( temp2[index++] );
			// A blank first-person type cell becomes 0 instead of failing int.Parse.
			if(temp2[index] == string.Empty){
				info.firstPersonType = 0;
				index++;
			}else{
				info.firstPersonType = int.Parse ( temp2[index++] );
			}
			info.combin = int.Parse ( temp2[index++] );
			info.prefab = temp2[index++];
			info.img = temp2[index++];
			// The literal "#N/A" in the level-4 attack column becomes 0; a blank level-4 range
			// below is also read as 0.
			if(temp2[index] == "#N/A"){
				info.attackLv4 = 0;
				index++;
			}else{
				info.attackLv4 = float.Parse ( temp2[index++] );
			}
			info.frequenceLv4 = float.Parse ( temp2[index++] );
			if(temp2[index] == string.Empty){
				info.rangeLv4 = 0f;
				index++;
			}else{
				info.rangeLv4 = float.Parse ( temp2[index++] );
			}
			info.priceLv4 = float.Parse ( temp2[index++] );
			
			// The weapon level is the last column read, so index is not advanced.
			info.weaponLevel = int.Parse ( temp2[index] );
			
			weaponInfoDict.Add( info.id , info );

		}
		// This loop expects weapon ids to run contiguously from WEAPON_ID_BASE, one per row. With
		// 30 rows it reads ids 2001 to 2030; a gap throws KeyNotFoundException, and two weapons
		// sharing an image name make Add throw. A null image is replaced by a key built from the
		// loop position.
		for( int i = 0 ; i < WeaponInfoDict.Count ; ++i){
			int id = WEAPON_ID_BASE + i;
			string img = WeaponInfoDict[id].img;
			if(img == null)
			{
				img = "null" + i;
			}
			weaponImgToID.Add ( img , id );
		}
	}
	
	
	///
	/// 道具表读取
	/// 
	public static void ReadPropInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/PropTable" , typeof(TextAsset));
		int num = 35;
		char[] charlist = new char[]{ '\n', '\r' };
		// Empty pieces are kept, and the loop stops before the last piece, so the final piece (the
		// unsplit rest or a trailing empty line) is never parsed.
		string[] temp = txt.text.Split ( charlist , num);
		char[] charlist2 = new char[]{ ',' };
		
		for( int i = 1 ; i < temp.Length - 1 ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 );
			PropInfo info = new PropInfo();
			int index = 0;
			info.id = int.Parse ( temp2[index++] );
			info.name = temp2[index++];
			info.price = int.Parse ( temp2[index++] );
			info.img = temp2[index++];

			propInfoDict.Add( info.id , info );
		}
	}
	
	///
	/// 购买金币表读取
	/// 
	public static void ReadCoinInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/CoinsTable" , typeof(TextAsset));
		int num = 20;
		char[] charlist = new char[]{ '\n', '\r' };
		string[] temp = txt.text.Split ( charlist , num );
		char[] charlist2 = new char[]{ ',' };
		
		for(int i = 1 ; i < temp.Length - 1 ; i++)
		{
			string[] temp2 = temp[i].Split(charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			CoinInfo info = new CoinInfo();
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.type = int.Parse( temp2[index++] );
			info.number = int.Parse( temp2[index++] );
			// Rows carry three or four fields; without a fourth, the price defaults to 0.
			if( temp2.Length > 3 ){
				info.price = float.Parse ( temp2[index] );
			}else{
				info.price = 0f;
			}
			coinInfoDict.Add( info.id , info );
		}
	}

	/// 
	///读取 老虎机道具信息
	/// 
	public static void ReadLotteryInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/LotteryTable" , typeof(TextAsset));
		
		System.DateTime preTime = GlobalVar.GetPreviousLogInTime();
		System.DateTime NTime = System.DateTime.Now;
		System.TimeSpan TimeDateiff = NTime - preTime;
		
		int readBegin = 0;
		int readEnd = 0;
		
		int previousPrize = GlobalVar.GetPreviousPrize();
		// A new prize block is drawn only when the current time is later than the stored log-in
		// and the day, month or year number is larger. For example, going from the 31st to the 1st
		// of the next month passes through the month check. Otherwise the stored prize's block is
		// loaded again.
		if( TimeDateiff.TotalSeconds > 0 ){
			if( NTime.Day > preTime.Day || NTime.Month > preTime.Month || NTime.Year > preTime.Year )
			{
				int preMin = 0;
				int preMax = 3;

				int prize;
				do{
					// The int form of Random.Range excludes its maximum, so prize is 0, 1 or 2.
					prize = Random.Range(preMin,preMax);
				}while(prize == previousPrize);	//新的大奖品不会和昨天的奖品相同
				GlobalVar.SetPreviousPrize(prize);

				// Row 0 is the header, so prize p covers rows p * 14 + 1 through p * 14 + 14;
				// prize 1 gives rows 15 to 28.
				readBegin = prize * prizeNumber + 1;
				readEnd = readBegin + prizeNumber;
				
				// A new day also records this log-in, sets the lucky value to 0 and the free
				// lottery count to 1, and resets the small-game remains.
				GlobalVar.SetPreviousLogInTime();
				GameVar.SetLuckyValue( 0 );
				GameVar.SetFreeLotteryCount ( 1 );
				GameVar.ResetSGameRemains();
			}else{
				readBegin = previousPrize * prizeNumber + 1;
				readEnd = readBegin + prizeNumber;
			}
		}else{
			readBegin = previousPrize * prizeNumber + 1;
			readEnd = readBegin + prizeNumber;
		}
		
		// A cap of 44 leaves room for the header plus three 14-row blocks, one per possible prize.
		int num = 44;
		char[] charlist = new char[]{'\r','\n'};
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries );
		char[] charlist2 = new char[]{ ',' };
		
		int bigRewardIndex = 0;
		
		for(int i = readBegin ; i < readEnd ; i++)
		{
			// Counting starts at 1 within the block, so a big reward on the block's third row sets
			// bigRewardNum to 3. If several rows are flagged, the last one wins.
			bigRewardIndex ++;
			string[] temp2 = temp[i].Split(charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			LotteryInfo info = new LotteryInfo();
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.itemid = int.Parse( temp2[index++] );
			info.itemNumber = int.Parse( temp2[index++] );
			info.prob = int.Parse( temp2[index++] );
			info.bigReward = int.Parse( temp2[index++] );
			info.day = int.Parse( temp2[index++] );
			if(info.bigReward == 1)
			{
				bigRewardNum = bigRewardIndex;
				prizeKey = info.id;
			}
			lotteryInfoDict.Add( info.id , info );
		}
	}
	
	
	///
	/// 升级等级可收取额外奖励表读取
	/// 
	public static void ReadLevelRewardInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/LevelRewardTable" , typeof(TextAsset));
		int num = 42;
		char[] charlist = new char[]{ '\n', '\r' };
		string[] temp = txt.text.Split ( charlist , num );
		char[] charlist2 = new char[]{ ',' };
		
		// The loop bound comes from num, not from temp.Length, so the file needs the header plus
		// at least 40 data rows.
		for(int i = 1 ; i < num - 1 ; i++)
		{
			string[] temp2 = temp[i].Split(charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			LevelRewardInfo info = new LevelRewardInfo();
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.level = int.Parse( temp2[index++] );
			// Every fourth row (i = 4, 8, 12, ...) reads its third field as gems with gold set to
			// 0; all other rows read it as a gold price with gems set to 0.
			if( i % 4 == 0 ){
				info.price_gold = 0;
				info.gems = int.Parse( temp2[index++] );
			}else{
				info.price_gold = int.Parse( temp2[index++] );
				info.gems = 0;
			}
			
			levelRewardInfoDict.Add( info.id , info );
		}
	}
	
	///
	/// 升级角色等级表读取
	/// 
	public static void ReadPlayerLevelInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/PlayerLevelTable" , typeof(TextAsset));
		int num = 92;
		char[] charlist = new char[]{ '\n', '\r' };
		string[] temp = txt.text.Split ( charlist , num );
		char[] charlist2 = new char[]{ ',' };
		
		for(int i = 1 ; i < temp.Length - 1 ; i++)
		{
			string[] temp2 = temp[i].Split(charlist2);
			// The value is built without new, so all five fields are assigned before it is added.
			PlayerLevelInfo info;
			int index = 0;;
			info.id = AssignNumber( temp2[index++] );
			info.exp = AssignNumber( temp2[index++] );
			info.reward_type = AssignNumber( temp2[index++] );
			info.reward_number = AssignNumber( temp2[index++] );
			info.unlock = AssignNumber( temp2[index++] );
			playerLevelInfoDict.Add( info.id , info );
		}
	}
	
	/// <summary>
	/// A blank cell becomes -1, so -1 in PlayerLevelInfoDict marks an empty column; any other
	/// non-numeric text throws.
	/// </summary>
	static int AssignNumber( string num ){
		if( num == string.Empty ){
			return -1;
		}
		return int.Parse ( num );
	}
	
	///
	/// 主游戏关卡表读取
	/// 
	public static void ReadGameLevelInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/GameLevelTable" , typeof(TextAsset));
		
		char[] charlist = new char[]{ '\r', '\n' };
		int num = 101;
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries);
		
		// Quote marks count as separators here too, so quoted numbers parse; thirteen fields
		// follow by position.
		char[] charlist2 = new char[]{ ',' , '"' };
		
		for( int i = 1 ; i < temp.Length ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			GameLevelInfo info;
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.mission = int.Parse( temp2[index++] );
			info.scene = int.Parse( temp2[index++] );
			info.boss_energy = int.Parse( temp2[index++] );
			info.scoreOneStar = int.Parse ( temp2[index++] );
			info.scoreTwoStar = int.Parse ( temp2[index++] );
			info.scoreThreeStar = int.Parse ( temp2[index++] );
			info.time_limit = int.Parse ( temp2[index++] );
			info.reward_exp = int.Parse( temp2[index++] );
			info.reward_coin = int.Parse( temp2[index++] );
			info.firstDrop = int.Parse( temp2[index++] );
			info.secondDrop = int.Parse( temp2[index++] );
			info.thirdDrop = int.Parse( temp2[index++] );
			
			gameLevelInfoDict.Add( info.id , info );
		}
	}
	
	
	///
	/// 读取小游戏奖励表
	/// 
	public static void ReadSmallGameInfo( ){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/SgameTable" , typeof(TextAsset));
		char[] charlist = new char[]{ '\n', '\r' };
		int num = 48;
		string[] temp = txt.text.Split ( charlist , num );
		char[] charlist2 = new char[]{ ',' , '"' ,'\n' };
		for( int i = 1 ; i < temp.Length - 1 ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			SmallGameRewardInfo info = new SmallGameRewardInfo ( );
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.type = int.Parse ( temp2[index++] );
			// The field count decides which optional columns exist. Three fields are id, type and
			// reward; a fourth adds a start level; a fifth adds an end level. The reward is always
			// the last field read.
			if( temp2.Length > 3 )
			info.rewardStartLevel = int.Parse ( temp2[index++] );
			if( temp2.Length > 4 )
			info.rewardEndLevel = int.Parse ( temp2[index++] );
			info.rewardNum = int.Parse( temp2[index] );

			sGameRewardInfoDict.Add ( info.id, info );
		}	
	}
	
	
	///
	/// 游戏成就表
	/// 
	public static void ReadAchvInfo ( ){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/AchvTable" , typeof(TextAsset));
		char[] charlist = new char[]{ '\r', '\n' };
		int num = 20;
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries);
		char[] charlist2 = new char[]{ ',' };
		for( int i = 1 ; i < temp.Length ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			AchvInfo info = new AchvInfo();
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.name = temp2[index++];
			// With fewer than four fields, the number column is absent and keeps its default, and
			// the reward comes from the third field.
			if( temp2.Length >= 4 ){
				info.number = int.Parse( temp2[index++] );
			}
			info.reward = int.Parse( temp2[index++] );
			achvInfoDict.Add ( info.id , info ); 
		}
	}

	public static int GetRewardNum ( int type , int count = 0 ){
		int rewardNum = 0;
		// Type 2 tests count, and type 1 tests the player's level, against each row's inclusive
		// start–end range. If several rows match, the one enumerated last wins; when none match,
		// or for any other type, 0 is returned.
		if( type != 3 ){
			float level = GameVar.GetLevels ( );
			foreach ( int key in sGameRewardInfoDict.Keys ) {
				if( sGameRewardInfoDict[key].type == type ){
					if( type == 2 ){
						if( count >= sGameRewardInfoDict[key].rewardStartLevel ){
							if( count <= sGameRewardInfoDict[key].rewardEndLevel ){
								rewardNum = sGameRewardInfoDict[key].rewardNum;
							}
						}
					}else if( type == 1 ){
						if( level >= sGameRewardInfoDict[key].rewardStartLevel ){
							if( level <= sGameRewardInfoDict[key].rewardEndLevel ){
								rewardNum = sGameRewardInfoDict[key].rewardNum;
							}
						}
					}
				}
			}
		}else{
			// Type 3 ignores ranges and returns the reward of a random row with id 12 to 44, since
			// the int Random.Range excludes 45; a missing id throws.
			int index = Random.Range ( 12 , 45 );
			int val = SGameRewardInfoDict[index].rewardNum;
			rewardNum = val;
		}
		return rewardNum;
	}

	///
	/// 游戏任务表
	/// 
	public static void ReadTaskInfo ( ){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/TaskTable" , typeof(TextAsset));
		char[] charlist = new char[]{ '\r', '\n' };
		int num = 76;
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries);
		char[] charlist2 = new char[]{ ',' };
		for( int i = 1 ; i < temp.Length ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			TaskInfo info = new TaskInfo();
			int index = 0;
			info.id = int.Parse( temp2[index++] );
			info.name = temp2[index++];
			// Task rows hold six fields by position: id, name, number, type, star and skip price.
			info.number = int.Parse( temp2[index++] );
			info.type = int.Parse( temp2[index++] );
			info.star = int.Parse( temp2[index++] );
			info.skipPrice = int.Parse( temp2[index++] );
			
			taskInfoDict.Add ( info.id , info );
		}
	}
	
	///
	///根据index 返回一个格式化的字符串
	/// 
	///return 
	///   -----> 消灭%d个无人机
	/// 
	public static string GetTaskDesc(int index){
		string ret = null;
		string otherInfo = TaskInfoDict[index].name;
		int number = TaskInfoDict[index].number;
		if(otherInfo.Contains("%d")){
			// Numbers from 2001 to 2099 are treated as weapon ids, and every "%d" becomes that
			// weapon's name; any other number is inserted as digits, so 15 turns "%d" into "15".
			if(number > 2000 && number < 2100){
				string wp = WeaponInfoDict[number].name;
				ret = otherInfo.Replace("%d",wp);
			}else{
				ret = otherInfo.Replace("%d",number+"");
			}
		}else{
			ret = otherInfo;
		}
		return ret;
	}

	/// <summary>
	/// 读取倍率奖励表信息
	/// </summary>
	public static void ReadMultiInfo ( ){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/MulTable" , typeof(TextAsset));
		char[] charlist = new char[]{ '\r', '\n' };
		int num = 20;
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries);
		char[] charlist2 = new char[]{ ',' };
		for( int i = 1 ; i < temp.Length ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			MultipleInfo info = new MultipleInfo ();
			int index = 0;
			info.id = int.Parse ( temp2 [index++] );
			info.multiLevel = int.Parse ( temp2 [index++] );
			info.needStar = int.Parse ( temp2 [index++] );
			// Multiplier rows hold four fields: id, level, stars needed and reward.
			info.reward = int.Parse ( temp2 [index++] );
			
			multiInfoDict.Add ( info.id , info );
		}
	}
	
	
	

	/// <summary>
	/// 充值产品限时道具信息
	/// </summary>
	public static void ReadPayPropInfo(){
		TextAsset txt = (TextAsset)Resources.Load ( "ConfigTable/PayPropTable" , typeof(TextAsset));
		char[] charlist = new char[]{ '\r', '\n' };
		int num = 8;
		string[] temp = txt.text.Split ( charlist , num , System.StringSplitOptions.RemoveEmptyEntries);
		char[] charlist2 = new char[]{ ',' };
		for( int i = 1 ; i < temp.Length ; ++i ){
			string [] temp2 = temp[i].Split ( charlist2 , System.StringSplitOptions.RemoveEmptyEntries);
			PayPropInfo info = new PayPropInfo ();
			int index = 0;
			info.id = int.Parse ( temp2 [index++] );
			info.name = temp2[index++];
			// The price is the third field, read without advancing index.
			info.price = int.Parse ( temp2 [index] );
			
			payPropInfoDict.Add ( info.id , info );
		}
	}
}
