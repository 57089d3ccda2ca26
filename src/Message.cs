using UnityEngine;

/// <summary>
/// Text for confirmation and notification dialogs. The CONFIRM_ strings ask before an action, and
/// the rest report a result or an error. Every CONFIRM_ string has an explicit \n, so it always
/// breaks onto two lines where it is shown, while none of the other strings contain one. These are
/// const, so each string is copied into the code that uses it at compile time, and an edit here
/// takes effect only after that code is rebuilt.
/// </summary>
public static class Message {
	
	/// <summary>
	/// 広告視聴でコインを入手する
	/// </summary>
	public const string CONFIRM_GET_CURRENCY_BY_ADS		= "Do you really going to\nshow ADS for currency?";
	
	/// <summary>
	/// 広告視聴でストーリーポイントを入手する
	/// </summary>
	public const string CONFIRM_GET_STORY_POINT_BY_ADS	= "Do you really going to\nshow ADS for story point?";
	
	/// <summary>
	/// 広告視聴で好感度を入手する
	/// </summary>
	public const string CONFIRM_GET_FAVOR_BY_ADS		= "Do you really going to\nshow ADS for favor?";
	
	/// <summary>
	/// コイン購入
	/// </summary>	
	public const string CONFIRM_BUY_CURRENCY			= "Do you really going to\nbuy currency?";
	
	/// <summary>
	/// ストーリーポイント引き換え
	/// </summary>	
	public const string CONFIRM_EXCHANGE_STORY_POINT	= "Do you really going to\nexchange story point?";
	
	/// <summary>
	/// 好感度引き換え
	/// </summary>	
	public const string CONFIRM_EXCHANGE_FAVOR			= "Do you really going to\nexchange favor?";
	
	/// <summary>
	/// No Ads Item購入
	/// </summary>
	public const string CONFIRM_BUY_NOADS				= "Do you really going to\nbuy noADs item?";
	
	/// <summary>
	/// 通知メッセージ：コイン入手成功
	/// </summary>	
	public const string GOT_CURRENCY					= "You got currency.";
	
	/// <summary>
	/// 通知メッセージ：ストーリーポイント入手成功
	/// </summary>	
	public const string GOT_STORY_POINT					= "You got story point.";
	
	/// <summary>
	/// 通知メッセージ：好感度入手成功
	/// </summary>	
	public const string GOT_FAVOR						= "You got favor.";
	
	/// <summary>
	/// 通知メッセージ：購入成功
	/// </summary>	
	public const string BOUGHT_CURRENCY					= "You bought currency.";
	
	/// <summary>
	/// 通知メッセージ：エラー
	/// </summary>
	public const string ERROR							= "Error.";
	
	/// <summary>
	/// 通知メッセージ：ストーリーポイント交換成功
	/// </summary>	
	public const string EXCHANGED_STORY_POINT			= "You exchanged story point.";
	
	/// <summary>
	/// 通知メッセージ：好感度交換成功
	/// </summary>	
	public const string EXCHANGED_FAVOR					= "You exchanged favor.";

	/// <summary>
	/// 通知メッセージ：好感度引き換え上限
	/// </summary>	
	public const string EXCHANGE_FAVOR_LIMIT			= "It is the exchange upper limit for favorability";

	/// <summary>
	/// 通知メッセージ：コインが足りない
	/// </summary>
	public const string CURRENCY_NOT_ENOUGH				= "You have not currency enough.";

	/// <summary>
	/// 通知メッセージ：ストーリー進行度が上限に達している
	/// </summary>
	public const string STORY_POINT_IS_FULL				= "Your story point is full.";

	/// <summary>
	/// 通知メッセージ：開放対象のセクションは開放済みです
	/// </summary>
	public const string SECTION_IS_ALREADY_OPEN			= "Your target section is already opened.";

	/// <summary>
	/// 通知メッセージ：セクション開放成功
	/// </summary>	
	public const string SECTION_EXCHANGE_COMPLETE		= "Section has been opened.";
	
	/// <summary>
	/// 確認メッセージ：シナリオ再生の中断確認
	/// </summary>
	public const string CONFIRM_INTERRUPTED_SCENARIO	= "Are you sure to interrupt the scenario?";

	/// <summary>
	/// 通知メッセージ：チケットが合わない
	/// </summary>	
	public const string TICKET_NOT_MATCH				= "Not Much tickets.";

}
