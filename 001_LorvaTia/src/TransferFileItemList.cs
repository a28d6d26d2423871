/*
 * Remembers the last seen progress and in-progress flag for each transfer id, so callers can tell
 * whether an item really changed. The state is keyed by Guid, is dropped when the root path
 * changes, and is pruned to a given list once no item is in progress. A separate list records ids
 * accepted as waiting.
 */
using GalroLio.FileTransfer;
using System;
using System.Collections.Generic;
using System.Linq;

public class TransferProgressTracker
{
    public void SetFilterText(string rootPath)
    {
        // Paths differing only in case count as the same root. The first non-empty path always
        // clears, since the stored root starts empty.
        if (!_currentRootPath.Equals(rootPath, StringComparison.CurrentCultureIgnoreCase))
        {
            _fileList.Clear();
            _currentRootPath = rootPath;
        }
    }

    public void PruneItems(List<TransferFileItem> list)
    {
        // Skipped while any listed item is in progress; an empty list removes every entry.
        if (!list.Any(a => a.InProgress == true))
        {
            // Ids are collected first because removing dictionary entries inside the foreach would
            // throw.
            List<Guid> removeIds = new List<Guid>();
            foreach (var item in _fileList)
            {
                if (!list.Any(i => i.Id == item.Key))
                {
                    removeIds.Add(item.Key);
                }
            }

            foreach (var id in removeIds)
            {
                _fileList.Remove(id);
            }
        }
    }

    public void RemoveItem(Guid id)
    {
        _fileList.Remove(id);
    }

    public bool UpdateItem(TransferFileItem item)
    {
        bool res = false;
        if (_fileList.TryGetValue(item.Id, out var fileInfo))
        {
            // A known id counts as changed only when its flag or progress differs.
            res = item.InProgress != fileInfo.InProgress || item.Progress != fileInfo.Progress;
        }
        else
        {
            // An unseen id always reports a change; its new record is filled below.
            res = true;
            fileInfo = new ItemState();
            _fileList.Add(item.Id, fileInfo);
        }

        if(res)
        {
            fileInfo.InProgress = item.InProgress;
            fileInfo.Progress = item.Progress;
        }

        return res;
    }

    public bool AddUniqueId(Guid id)
    {
        bool res = false;

        // Linear scan of the list; a duplicate id returns false and is not added.
        if (!_waitingFiles.Contains(id))
        {
            _waitingFiles.Add(id);
            res = true;
        }

        return res;
    }

    private readonly Dictionary<Guid, ItemState> _fileList = new Dictionary<Guid, ItemState>();
    private readonly List<Guid> _waitingFiles = new List<Guid>();
    private string _currentRootPath = string.Empty;
}

public class ItemState
{
    public int Progress;

    public bool InProgress;
}
