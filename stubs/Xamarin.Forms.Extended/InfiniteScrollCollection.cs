// Stand-in for the Xamarin.Forms.Extended.InfiniteScrolling package (not served here): a collection that
// appends the next page of items through OnLoadMore while OnCanLoadMore allows it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public class InfiniteScrollCollection<T> : ObservableCollection<T>
    {
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }
        public Func<bool> OnCanLoadMore { get; set; }
        public bool IsLoadingMore { get; private set; }

        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore || OnLoadMore == null || (OnCanLoadMore != null && !OnCanLoadMore()))
                return;
            IsLoadingMore = true;
            try
            {
                var items = await OnLoadMore();
                if (items != null)
                    foreach (var item in items)
                        Add(item);
            }
            finally
            {
                IsLoadingMore = false;
            }
        }
    }
}
