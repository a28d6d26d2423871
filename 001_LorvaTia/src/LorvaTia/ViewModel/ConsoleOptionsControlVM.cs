/*
 * Loads a ConsoleOptionsVM, wraps it in an EditConsoleOptions editor that becomes EditObject, and
 * begins editing, in that order, when the view model is created.
 */
using LorvaTia.ViewModel.Options;
using LorvaTia.ViewModel.EditObjects;

namespace LorvaTia.ViewModel
{
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    public class ConsoleOptionsControlVM : DialogWindowVM
    {
        public ConsoleOptionsControlVM()
        {
            ConsoleOptionsVM optionsVm = new ConsoleOptionsVM();
            optionsVm.Load();
            EditObject = new EditConsoleOptions(optionsVm);
            EditObject.BeginEdit();
        }
    }
}
