using UnityEngine;

/// <summary>
/// Shared prices, exchange rates, caps and ad rewards. These are const, so each value is copied
/// into the code that uses it at compile time. FAVOR_EXCHANGE_LIMIT and TICKET_MAX_NUM both hold
/// 9999 but are separate constants, so changing one leaves the other as it is.
/// </summary>
public static class Item {
	
	/// <summary>
	/// 仮想通貨名
	/// </summary>
	public const string VIRTUAL_CURRENCY_NAME			= "Coin";

	/// <summary>
	/// コインパック100の価格
	/// </summary>
	public const int COIN_PRICE_100						= 120;
	
	/// <summary>
	/// コインパック600の価格
	/// </summary>
	public const int COIN_PRICE_600						= 720;
	
	/// <summary>
	/// コインパック2300の価格
	/// </summary>
	public const int COIN_PRICE_2300					= 2800;
	
	/// <summary>
	/// コインパック5800の価格
	/// </summary>
	public const int COIN_PRICE_5800					= 7400;
	
	/// <summary>
	/// 好感度獲得の価格
	/// </summary>
	public const int FAVOR_PRICE						= 1;
	
	/// <summary>
	/// 好感度のレート
	/// </summary>
	public const int FAVOR_EXCHANGE						= 3;
	
	/// <summary>
	/// 好感度引き換え上限
	/// </summary>
	public const int FAVOR_EXCHANGE_LIMIT				= 9999;
	
	/// <summary>
	/// ストーリーポイントの価格
	/// </summary>
	public const int STORY_POINT_PRICE					= 1;
	
	/// <summary>
	/// チケットのレート
	/// </summary>
	public const int TICKET_EXCHANGE					= 1;
	
	/// <summary>
	/// チケット所持数上限
	/// </summary>
	public const int TICKET_MAX_NUM						= 9999;
	
	/// <summary>
	/// 広告リワードのコイン数
	/// </summary>
	public const int ADS_REWARD_CURRENCY				= 1;
	
	/// <summary>
	/// 広告リワードのチケット数
	/// </summary>
	public const int ADS_REWARD_TICKET					= 1;
	
	/// <summary>
	/// 広告リワードの好感度
	/// </summary>
	public const int ADS_REWARD_FAVOR					= 3;

}
