/*
 * Declares an empty view model with only a parameterless constructor.
 */
namespace EvvaTo.ViewModel
{
    class StixItemViewModel
    {
        public StixItemViewModel()
        {

        }
    }
}
