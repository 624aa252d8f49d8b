/*
 * Weather record: place name, zip code and temperature kept as strings, plus localized weather
 * text, with no logic.
 */
namespace LostPhone {
    public class WeatherEntry {
        public string name;
        public string zipCode;
        public string temperature;
        public LocalizedField weather;

        public WeatherEntry(string name, string zipCode, string temperature, LocalizedField weather) {
            this.name = name;
            this.zipCode = zipCode;
            this.temperature = temperature;
            this.weather = weather;
        }
    }
}
