/*
 * A content control that accepts files dragged from outside and hands them to a bound command.
 * While dragging, it offers a copy effect only for file-drop data. On drop it pairs the file paths
 * with DropCommandParameter and executes DropCommand if the command allows it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

internal class FileDropContainer : ContentControl
{
    private readonly string _dataFormat = DataFormats.FileDrop;

    /// <summary>
    /// Registers both properties and the default style key; the static fields below get their
    /// values here, before any instance exists.
    /// </summary>
    static FileDropContainer()
    {
        DropCommandProperty = DependencyProperty.Register(
            nameof(DropCommand),
            typeof(ICommand),
            typeof(FileDropContainer));

        DropCommandParameterProperty = DependencyProperty.Register(
            nameof(DropCommandParameter),
            typeof(object),
            typeof(FileDropContainer));

        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(FileDropContainer),
            new FrameworkPropertyMetadata(typeof(FileDropContainer)));
    }

    public static readonly DependencyProperty DropCommandProperty;

    public static readonly DependencyProperty DropCommandParameterProperty;

    public ICommand DropCommand
    {
        get => (ICommand)GetValue(DropCommandProperty);
        set => SetValue(DropCommandProperty, value);
    }

    public object DropCommandParameter
    {
        get => GetValue(DropCommandParameterProperty);
        set => SetValue(DropCommandParameterProperty, value);
    }

    protected override void OnDragOver(DragEventArgs e)
    {
        base.OnDragOver(e);

        e.Effects = e.Data.GetDataPresent(_dataFormat) ? DragDropEffects.Copy : DragDropEffects.None;
    }

    protected override void OnDrop(DragEventArgs e)
    {
        // A drop without a string array of file paths, such as dragged text, ends here with
        // nothing executed.
        if (!e.Data.GetDataPresent(_dataFormat) ||
            e.Data.GetData(_dataFormat) is not string[] files)
        {
            return;
        }

        var parameter = new Tuple<string[], object>(files, DropCommandParameter);

        // A null command or a false CanExecute skips execution; the command receives the paths as
        // Item1 and DropCommandParameter as Item2.
        if (DropCommand?.CanExecute(parameter) == true)
        {
            DropCommand.Execute(parameter);
        }
    }
}
