/*
 * Provides WPF binding helpers: a command that runs an async delegate and blocks re-entry until it
 * finishes, an ObservableCollection subclass that adds or replaces many items under a single Reset
 * notification, and static helpers that queue collection edits to the application's dispatcher.
 * When the target is the batch collection, the dispatcher helpers use its range methods, so the UI
 * sees one refresh instead of one event per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace PeekSentry.WPF.ViewModels;

/// <summary>
/// 支持异步执行和取消的 RelayCommand
/// Wraps an async delegate as a WPF command; while one run is pending, CanExecute returns false
/// so the command cannot start twice.
/// </summary>
public sealed class AsyncRelayCommand<T> : ICommand
{
    private readonly Func<T?, Task> _execute;
    private readonly Func<T?, bool>? _canExecute;
    private readonly ILogger? _logger;
    /// <summary>
    /// Set only by Execute for the span of one run; CanExecute reads it before consulting the
    /// optional predicate.
    /// </summary>
    private bool _isExecuting;

    public event EventHandler? CanExecuteChanged;

    public AsyncRelayCommand(Func<T?, Task> execute)
        : this(execute, null, null)
    {
    }

    public AsyncRelayCommand(Func<T?, Task> execute, Func<T?, bool>? canExecute)
        : this(execute, canExecute, null)
    {
    }

    public AsyncRelayCommand(Func<T?, Task> execute, Func<T?, bool>? canExecute, ILogger? logger)
    {
        _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        _canExecute = canExecute;
        _logger = logger;
    }

    public bool CanExecute(object? parameter)
    {
        if (_isExecuting)
            return false;

        // Without a predicate the command is enabled whenever it is not running; the parameter is
        // cast to T?, so a parameter of another type throws InvalidCastException.
        return _canExecute?.Invoke((T?)parameter) ?? true;
    }

    public async void Execute(object? parameter)
    {
        if (!CanExecute(parameter))
            return;

        try
        {
            _isExecuting = true;
            // Notifying before the delegate is called lets bound controls disable themselves
            // before the work starts.
            RaiseCanExecuteChanged();

            await _execute((T?)parameter);
        }
        catch (Exception ex)
        {
            _logger?.LogError(ex, "Async command execution failed");
            // The exception is rethrown after logging; because Execute is async void, it is raised
            // on the synchronization context captured when Execute ran, not returned to the
            // caller.
            throw;
        }
        finally
        {
            // Runs on success and failure alike, so a faulted run still re-enables the command and
            // notifies bound controls.
            _isExecuting = false;
            RaiseCanExecuteChanged();
        }
    }

    public void RaiseCanExecuteChanged()
    {
        CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>
/// 用于批量更新的集合包装器
/// </summary>
public sealed class BatchObservableCollection<T> : ObservableCollection<T>
{
    private bool _suppressNotifications;

    public void AddRange(IEnumerable<T> items)
    {
        if (items is null)
            throw new ArgumentNullException(nameof(items));

        // Items is the wrapped list, so adding to it skips InsertItem and its per-item events; the
        // flag also drops any CollectionChanged raised meanwhile.
        _suppressNotifications = true;
        try
        {
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }
        finally
        {
            // The flag is cleared before raising Reset, or the override would swallow it. This
            // block also runs if enumerating items throws, so items added before the failure are
            // still announced. An empty sequence still raises all three notifications.
            _suppressNotifications = false;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset));
        }
    }

    public void ReplaceRange(IEnumerable<T> items)
    {
        if (items is null)
            throw new ArgumentNullException(nameof(items));

        _suppressNotifications = true;
        try
        {
            // Clearing the inner list raises nothing, so listeners see the old contents until the
            // single Reset below.
            Items.Clear();
            foreach (var item in items)
            {
                Items.Add(item);
            }
        }
        finally
        {
            _suppressNotifications = false;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Reset));
        }
    }

    // ClearAndAddRange 是 ReplaceRange 的别名
    public void ClearAndAddRange(IEnumerable<T> items)
    {
        ReplaceRange(items);
    }

    /// <summary>
    /// Only CollectionChanged is filtered; the range methods raise Count and the indexer themselves,
    /// since writing to Items raises neither.
    /// </summary>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (!_suppressNotifications)
        {
            base.OnCollectionChanged(e);
        }
    }
}

/// <summary>
/// 用于在 UI 线程上操作 ObservableCollection 的帮助类
/// </summary>
public static class CollectionUpdateHelper
{
    public static void UpdateOnUiThread<T>(
        ObservableCollection<T> collection,
        Action<ObservableCollection<T>> updateAction)
    {
        if (collection is null)
            throw new ArgumentNullException(nameof(collection));
        if (updateAction is null)
            throw new ArgumentNullException(nameof(updateAction));

        // BeginInvoke queues the action and returns at once, so the change is not yet visible when
        // these helpers return; Application.Current must be set.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            updateAction(collection);
        });
    }

    public static void UpdateOnUiThread<T>(
        ObservableCollection<T> collection,
        Func<ObservableCollection<T>, T> updateAction)
    {
        if (collection is null)
            throw new ArgumentNullException(nameof(collection));
        if (updateAction is null)
            throw new ArgumentNullException(nameof(updateAction));

        System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
        {
            return updateAction(collection);
        });
    }

    public static void AddOnUiThread<T>(ObservableCollection<T> collection, T item)
    {
        UpdateOnUiThread(collection, c =>
        {
            c.Add(item);
        });
    }

    public static void AddRangeOnUiThread<T>(ObservableCollection<T> collection, IEnumerable<T> items)
    {
        UpdateOnUiThread(collection, c =>
        {
            // Only a runtime BatchObservableCollection gets one Reset; any other
            // ObservableCollection raises one Add per item. Either way items is enumerated later
            // on the UI thread, so a lazy or still-changing source is read then, not at the call.
            if (collection is BatchObservableCollection<T> batchCollection)
            {
                // 使用专门的类型化方法以保持一致性
                batchCollection.AddRange(items);
            }
            else
            {
                foreach (var item in items)
                {
                    c.Add(item);
                }
            }
        });
    }

    public static void ClearOnUiThread<T>(ObservableCollection<T> collection)
    {
        UpdateOnUiThread(collection, c =>
        {
            c.Clear();
        });
    }

    public static void ClearAndAddRangeOnUiThread<T>(ObservableCollection<T> collection, IEnumerable<T> items)
    {
        UpdateOnUiThread(collection, c =>
        {
            if (collection is BatchObservableCollection<T> batchCollection)
            {
                // 使用专门的类型化方法以保持一致性
                batchCollection.ReplaceRange(items);
            }
            else
            {
                c.Clear();
                foreach (var item in items)
                {
                    c.Add(item);
                }
            }
        });
    }

    public static void InsertOnUiThread<T>(ObservableCollection<T> collection, int index, T item)
    {
        UpdateOnUiThread(collection, c =>
        {
            // An out-of-range index throws inside the dispatcher callback, not to the caller of
            // InsertOnUiThread.
            c.Insert(index, item);
        });
    }

    public static void RemoveOnUiThread<T>(ObservableCollection<T> collection, T item)
    {
        UpdateOnUiThread(collection, c =>
        {
            // Removing an absent item returns false and raises no change.
            c.Remove(item);
        });
    }
}
