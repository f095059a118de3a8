using System.Collections.Generic;
using System.Linq;
using Seldevel.ScriptedDOMPage;
using Xunit;

namespace IxdaRex.Tests
{
    public class ScriptedTests
    {
        // A scripted page from a small form: changing the text box runs its onChange script against
        // the page, which writes the computed value into the other box.
        [Fact]
        public void ChangingATextBoxRunsItsScriptAgainstThePage()
        {
            var page = new WindowSerializer(new LiteHtmlSharp.Container(), action => action());
            var controls = new List<ControlHtmlElement>();
            page.UpdateMemory += controls.Add;
            // UncheckGroup would also open the engine to the WPF file dialog's assembly, which Mono can't load.
            page.JSEngine = new ProcessProvider(null, new[] { typeof(string) }, false);
            page.ReduceMethod("<html><body><form>" +
                "<textarea id='qty' onChange=\"GetControlById('total').Text = String(Number(GetControlById('qty').Text) * price)\"></textarea>" +
                "<textarea id='total'></textarea>" +
                "</form><script>var price = 4;</script></body></html>");

            var boxes = controls.OfType<TextBoxControlHtmlElement>().ToDictionary(c => c.ID);
            boxes["qty"].Text = "3";

            Assert.Equal("12", boxes["total"].Text);
        }

        // A page script that selects another option of a select runs the select's own onChange
        // script, as a pick in the list does.
        [Fact]
        public void APageScriptThatSelectsAnOptionRunsTheSelectsScript()
        {
            var page = new WindowSerializer(new LiteHtmlSharp.Container(), action => action());
            var controls = new List<ControlHtmlElement>();
            page.UpdateMemory += controls.Add;
            page.JSEngine = new ProcessProvider(null, new[] { typeof(string) }, false);
            page.ReduceMethod("<html><body><form>" +
                "<select id='size' onChange=\"GetControlById('shown').Text = GetControlById('size').SelectionOptionValue\">" +
                "<option value='s'>S</option><option value='m'>M</option></select>" +
                "<textarea id='pick' onChange=\"QuerySelectorAll('option')[1].SetAttribute('selected', 'selected')\"></textarea>" +
                "<textarea id='shown'></textarea>" +
                "</form></body></html>");

            var boxes = controls.OfType<TextBoxControlHtmlElement>().ToDictionary(c => c.ID);
            boxes["pick"].Text = "m";

            Assert.Equal("m", boxes["shown"].Text);
        }

        // A second page applied to the same host takes the place of the first: its controls are
        // the ones its scripts reach.
        [Fact]
        public void ApplyingASecondPageReplacesTheFirstPagesControls()
        {
            var page = new WindowSerializer(new LiteHtmlSharp.Container(), action => action());
            var controls = new List<ControlHtmlElement>();
            page.UpdateMemory += controls.Add;
            page.JSEngine = new ProcessProvider(null, new[] { typeof(string) }, false);
            page.ReduceMethod("<html><body><form><textarea id='old'></textarea></form></body></html>");
            controls.Clear();
            page.ReduceMethod("<html><body><form>" +
                "<textarea id='name' onChange=\"GetControlById('greeting').Text = 'Hello ' + GetControlById('name').Text\"></textarea>" +
                "<textarea id='greeting'></textarea>" +
                "</form></body></html>");

            var boxes = controls.OfType<TextBoxControlHtmlElement>().ToDictionary(c => c.ID);
            boxes["name"].Text = "Ann";

            Assert.Equal("Hello Ann", boxes["greeting"].Text);
        }

        // A slider with only its value callback assigned takes a new minimum, and still reports its
        // value.
        [Fact]
        public void ASliderWithOnlyAValueCallbackTakesANewMinimumAndReportsItsValue()
        {
            var input = (AngleSharp.Html.Dom.IHtmlInputElement)new AngleSharp.Html.Parser.HtmlParser()
                .ParseDocument("<input type='range' min='0' max='10' value='5'>").QuerySelector("input");
            var slider = new RangeControlHtmlElement(input, action => action());
            var values = new List<float>();
            slider.ValueChanged = (_, value) => values.Add(value);
            slider.Min = 2;
            slider.Value = 7;

            Assert.Equal(new[] { 7f }, values);
        }
    }
}
