/// <summary>
/// Declares the shared option enums that the game's components pick behaviour from, and the message
/// identifiers posted to the UI for downloads, native Android media, payment, login and push
/// events. It also holds small supporting types for LitJson's import and export hooks and for
/// UniRx's frame timing, notifications and counters.
/// </summary>
public enum MaskType{
	Rectangle,
	Texture,
	Rect = Rectangle
}

public enum DistributionType{
	APPSTORE,
	UNLOCK,
	SELLCHECK,
	SELLCOPY
}

public enum JsonType {
	ARRAY,
	OBJECT,
	STRING,
	NUMBER,
	BOOL,
	NULL
}

public enum ButtonAnimationType{
	None,
	Bigger,
	Smaller,
	MoveLeft,
	MoveRight,
	MoveUp,
	MoveDown
}

public enum ButtonAnimationEffect{
	None,
	EaseOutIn,
	EaseInOut,
	Bounce
}

public enum ImageLastFrame{
	First,
	Last,
	Clear
}

public enum ImageLoopType{
	ABAB,
	ABBA,
	AB = ABAB
}


public enum SceneChageEffect{
	TurnBlack,
	TurnWhite,
	PushInFromLeft,
	PushInFromRight,
	PushInFromTop,
	PushInFromBottom,
	Still
}

public enum ButtonAppearance{
	Texture,
	Model,
	Empty,
	Image = Texture
}

public enum TextFieldAlignment{
	Left,
	Center,
	Right
}

public enum ControlType{
	MoveHorizontal,
	MoveVertical,
	MoveFree
}

public enum MenuState{
	none,
	normal,
	show
}

/// <summary>
/// Members take implicit values from 0 in declaration order, so inserting or reordering members
/// shifts any numeric values already stored or serialized.
/// </summary>
public enum RenderMode {
	RGBA,
	RGB_BG,
	RGBA_OPACITY,
	RGBA_SHADOW,
	RGBA_BG,
	RGBA_FRONT,
	RGBA_COLOR,
	RGBA_FADE,
	RGBA_BRIGHTNESS,
	RGB,
	CUSTOM
}

public enum ShareType{
	EnglishSong,
	EnglishVideo,
	NumbersSong,
	MathSong,
	ChineseSong
}

/// <summary>
/// The named easing curves come in In, Out and InOut forms; AnimationCurve sits last, outside that
/// pattern.
/// </summary>
public enum AnimatorEaseType{
	Linear,
	EaseInSine,
	EaseOutSine,
	EaseInOutSine,
	EaseInQuad,
	EaseOutQuad,
	EaseInOutQuad,
	EaseInCubic,
	EaseOutCubic,
	EaseInOutCubic,
	EaseInQuart,
	EaseOutQuart,
	EaseInOutQuart,
	EaseInQuint,
	EaseOutQuint,
	EaseInOutQuint,
	EaseInExpo,
	EaseOutExpo,
	EaseInOutExpo,
	EaseInCirc,
	EaseOutCirc,
	EaseInOutCirc,
	EaseInElastic,
	EaseOutElastic,
	EaseInOutElastic,
	EaseInBack,
	EaseOutBack,
	EaseInOutBack,
	EaseInBounce,
	EaseOutBounce,
	EaseInOutBounce,
	AnimationCurve
}

public enum FontShaderType{
	Normal,
	Shadow,
	Default = Normal
}

public enum MeshType{
	Normal,
	Extendable,
	Ellipse,
	Sprite,
	Rectangle = Normal
}

public enum HttpSendType {
	Post,
	Get
}

namespace Belvator.Message
{
	/// <summary>
	/// Identifiers pair a source prefix with an event name after the underscore.
	/// </summary>
	public enum UIMessageID
	{
		S3Object_DOWNLOAD_START,
		S3Object_DOWNLOAD_PROGRESS,
		S3Object_DOWNLOAD_COMPLETED,
		AndroidVideoUtil_PLAY_PREPARED,
		AndroidVideoUtil_PLAY_COMPLETED,
		AndroidAudioUtil_PLAY_COMPLETED,
		AndroidMiTvAppGamePay_SUCCESS,
		AndroidMiTvAppGamePay_CANCEL,
		AndroidMiTvAppGamePay_FAILURE,
		AndroidMiTvAppGamePay_REPEAT,
		AndroidMiTvAppGamePay_EXECUTED,
		AndroidMiTvAppLogin_SUCCESS,
		AndroidMiTvAppLogin_EXECUTED,
		AndroidMiTvAppLogin_FAIL,
		AndroidMiTvAppPay_SUCCESS,
		AndroidMiTvAppPay_ERROR,
		AndroidMiTvAppPay_NOT_SUPPORT,
		AndroidAlipayPay_SUCCESS,
		AndroidAlipayPay_VERIFY,
		AndroidAlipayPay_FAIL,
		AndroidAlipayAuth_SUCCESS,
		AndroidAlipayAuth_FAIL,
		AndroidPush_TOKEN,
	}
}

namespace SellCheckJson
{
	/// <summary>
	/// It has the same members as the global JsonType but is a distinct type in its own namespace,
	/// so converting between them needs a cast.
	/// </summary>
	public enum JsonType {
		ARRAY,
		OBJECT,
		STRING,
		NUMBER,
		BOOL
	}
}

namespace LitJson
{
	/// <summary>
	/// The untyped importer and exporter delegates have no access modifier and so are internal to
	/// the assembly; the generic forms are their public typed counterparts.
	/// </summary>
	delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);

	delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value,
	}

	public delegate IJsonWrapper WrapperFactory ();

	/// <summary>
	/// Holds one member's reflection info, whether it is a field, and its type.
	/// </summary>
	struct PropertyMetadata
	{
		public System.Reflection.MemberInfo Info;
		public bool IsField;
		public System.Type Type;

	}
}

namespace UniRx {

	public enum FrameCountType
	{
		Update,
		FixedUpdate,
		EndOfFrame,
	}

	/// <summary>
	/// Names which of the three IObserver callbacks a notification stands for.
	/// </summary>
	public enum NotificationKind
	{
		OnNext,
		OnError,
		OnCompleted,
	}

	public enum CountChangedStatus
	{
		Increment,
		Decrement,
		Empty,
		Max
	}
}
