using System.Collections.Generic;
using Core.Service.InputDialog.ViewModel;
using Xunit;

namespace Core.Tests.Service
{
    public class InputDialogViewModelTests
    {
        private readonly List<string> _log = new List<string>();

        private InputDialogViewModel Dialog()
        {
            return new InputDialogViewModel(t => _log.Add("submit " + t), () => _log.Add("cancel"),
                t => string.IsNullOrEmpty(t) ? "Enter a name" : null);
        }

        [Fact]
        public void ValidatorMessageBlocksSubmitUntilTextIsValid()
        {
            var dialog = Dialog();

            dialog.SubmitCommand.Execute(null);
            Assert.Equal("Enter a name", dialog.ValidationMessage);
            Assert.Empty(_log);

            dialog.Text = "gauge";
            dialog.SubmitCommand.Execute(null);
            Assert.Null(dialog.ValidationMessage);
            Assert.Equal(new[] { "submit gauge" }, _log);
        }

        [Fact]
        public void CancelOnlyCancels()
        {
            var dialog = Dialog();
            dialog.CancelCommand.Execute(null);
            Assert.Equal(new[] { "cancel" }, _log);
            Assert.Null(dialog.ValidationMessage);
        }

        [Fact]
        public void WithoutValidatorAnyTextIsSubmitted()
        {
            new InputDialogViewModel(t => _log.Add("submit " + t), null, null).SubmitCommand.Execute(null);
            Assert.Equal(new[] { "submit " }, _log);
        }
    }
}
