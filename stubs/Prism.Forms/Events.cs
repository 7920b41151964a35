// Stand-in for the Prism.Forms package (Prism.Events): the aggregator that pages may take; nothing here publishes events.
namespace Prism.Events
{
    public interface IEventAggregator
    {
    }

    public class EventAggregator : IEventAggregator
    {
    }
}
