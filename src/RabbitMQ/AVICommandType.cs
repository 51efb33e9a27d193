/*
 * Command kinds, covering recipe and pattern queries and changes, power, cell loading and setting
 * the date and time.
 */
namespace PG_SERVER2.RabbitMQ;

public enum AVICommandType
{
	RecipeInquire,
	PatternInquire,
	AllPatternInquire,
	Initial,
	Signal,
	PatternForward,
	PatternBack,
	PatternName,
	PatternNo,
	CurrentPower,
	RecipeChange,
	CellLoading,
	DateTimeSet
}
