// Stand-in for the OxyPlot.Xamarin.Forms package (not served here): the view that shows a PlotModel.
// It draws the model as text, a label a line: the title, each category axis' labels, each column series' values.
using System.Linq;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : ContentView
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView), default(PlotModel),
                propertyChanged: (b, o, n) => ((PlotView)b).Draw((PlotModel)n));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        void Draw(PlotModel model)
        {
            var lines = new StackLayout();
            if (model != null)
            {
                lines.Children.Add(new Label { Text = model.Title });
                foreach (var axis in model.Axes.OfType<CategoryAxis>())
                    lines.Children.Add(new Label { Text = string.Join(" | ", axis.Labels) });
                foreach (var series in model.Series.OfType<ColumnSeries>())
                    lines.Children.Add(new Label { Text = string.Join(" | ", series.Items.Select(item => item.Value)) });
            }
            Content = lines;
        }
    }
}
