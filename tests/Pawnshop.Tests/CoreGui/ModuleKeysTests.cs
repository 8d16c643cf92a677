using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Xunit;

namespace Pawnshop.Tests.CoreGui
{
    /// <summary>
    /// A key the main window hands to a module (ModuleViewModel.PreviewKey) runs one command once:
    /// the one shown with the key, the focused part's first, and the key is handled only when it
    /// ran. The module is built as the company and customers screens are: its own commands, then
    /// those of its pages, each shown only while its page is the one open; a list of entries beside
    /// it keeps its commands to itself, as the precious-metal entries do.
    /// </summary>
    public class ModuleKeysTests
    {
        private class Page : ModuleViewModel
        {
            public Func<bool> Open, CanShow = () => true;
            public List<string> Runs;
            public string Name;

            protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
                => mcBuilder.AddNewCommand(new DelegateCommand(() => Runs.Add(Name + " add")), Name, null, key: Key.Insert, visibleFunc: () => Open())
                    .AddNewCommand(new DelegateCommand(() => Runs.Add(Name + " show"), () => CanShow()), Name, null, key: Key.Return, visibleFunc: () => Open())
                    .ToList();
        }

        private class Module : ModuleViewModel
        {
            public readonly List<string> Runs = new List<string>();
            public int OpenPage, ContractType;
            public readonly Page Users, Points, Entries;

            public Module()
            {
                Users = new Page { Name = "users", Runs = Runs, Open = () => OpenPage == 0 };
                Points = new Page { Name = "points", Runs = Runs, Open = () => OpenPage == 1 };
                Entries = new Page { Name = "entries", Runs = Runs, Open = () => true };
                Entries.Initialize();
                Users.Initialize();
                Points.Initialize();
                Initialize();
            }

            protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
            {
                var commands = mcBuilder.AddNewCommand(new DelegateCommand(() => Runs.Add("edit")), "edit", null, key: Key.Return)
                    .AddNewGroup("group", null, null, null, new[]
                    {
                        new ModuleCommand(new DelegateCommand(() => Runs.Add("redeem")), "redeem", null, null, Key.F3, () => ContractType == 2),
                        new ModuleCommand(new DelegateCommand(() => Runs.Add("sell")), "sell", null, null, Key.F3, () => ContractType == 4)
                    })
                    .ToList();
                foreach (var command in Users.Commands)
                    commands.Add(command);
                foreach (var command in Points.Commands)
                    commands.Add(command);
                return commands;
            }

            public bool Press(Key key, ModuleViewModel focused = null)
            {
                Runs.Clear();
                var description = new PreviewKeyDescription { Key = key, ModifierKeys = ModifierKeys.None, Part = focused };
                PreviewKey.Execute(description);
                return description.Handled;
            }
        }

        [Fact]
        public void AKeyRunsOnceTheCommandShownForTheFocusedPart()
        {
            var module = new Module { OpenPage = 1, ContractType = 4 };

            Assert.True(module.Press(Key.Insert));
            Assert.Equal(new[] { "points add" }, module.Runs);

            Assert.True(module.Press(Key.Return, module.Points));
            Assert.Equal(new[] { "points show" }, module.Runs);
            Assert.True(module.Press(Key.Return, module.Users));
            Assert.Equal(new[] { "edit" }, module.Runs);

            Assert.True(module.Press(Key.Return, module.Entries));
            Assert.Equal(new[] { "entries show" }, module.Runs);

            // The focused page's command shown takes its key; when it cannot run now, the key goes
            // on to the focused control.
            module.Points.CanShow = () => false;
            Assert.False(module.Press(Key.Return, module.Points));
            Assert.Empty(module.Runs);

            Assert.True(module.Press(Key.F3));
            Assert.Equal(new[] { "sell" }, module.Runs);

            Assert.False(module.Press(Key.F9));
            Assert.Empty(module.Runs);
        }
    }
}
