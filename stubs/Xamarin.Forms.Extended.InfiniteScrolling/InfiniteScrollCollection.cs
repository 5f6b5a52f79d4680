// Stand-in for the Xamarin.Forms.Extended.InfiniteScrolling package (not served here): a collection that
// appends the next page of items through OnLoadMore, and the ListView behaviour that asks it for more
// when its last row comes on screen, while OnCanLoadMore allows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Extended
{
    public interface IInfiniteScrollLoader
    {
        bool CanLoadMore { get; }

        Task LoadMoreAsync();
    }

    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader
    {
        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }
        public Func<bool> OnCanLoadMore { get; set; }
        public bool IsLoadingMore { get; private set; }
        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public async Task LoadMoreAsync()
        {
            if (IsLoadingMore || OnLoadMore == null)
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

    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        protected override void OnAttachedTo(ListView list)
        {
            base.OnAttachedTo(list);
            list.ItemAppearing += OnItemAppearing;
        }

        protected override void OnDetachingFrom(ListView list)
        {
            list.ItemAppearing -= OnItemAppearing;
            base.OnDetachingFrom(list);
        }

        async void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = ((ListView)sender).ItemsSource as IList;
            if (items is IInfiniteScrollLoader loader && loader.CanLoadMore && items.Count > 0 && items[items.Count - 1] == e.Item)
                await loader.LoadMoreAsync();
        }
    }
}
