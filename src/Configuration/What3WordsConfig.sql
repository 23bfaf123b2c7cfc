-- Schema of the What3WordsConfig database read by SQLiteServiceConfigBuildCommand and SQLiteClientConfigBuildCommand.
CREATE TABLE ServiceConfig (
    ApiKey TEXT,
    ApiEndpoint TEXT,
    AutoSuggestTimeout INTEGER NOT NULL DEFAULT 60,
    ForwardGeocodeTimeout INTEGER NOT NULL DEFAULT 60,
    ReverseGeocodeTimeout INTEGER NOT NULL DEFAULT 60,
    Language TEXT,
    ClipPolicy TEXT,
    Count INTEGER DEFAULT 3,
    MultiLingualAutoSuggest BOOLEAN NOT NULL DEFAULT 0,
    FocusX DECIMAL DEFAULT 51.507168,
    FocusY DECIMAL DEFAULT -0.119509
);

CREATE TABLE ClientConfig (
    AutoSuggestServiceEndpoint TEXT,
    ForwardGeocodeServiceEndpoint TEXT,
    ReverseGeocodeServiceEndpoint TEXT,
    ButtonImageUrl TEXT,
    MapPinIconName TEXT,
    ServiceEpsgCode TEXT DEFAULT 'EPSG:4326',
    ForwardGeocodeZoomResolution DECIMAL NOT NULL DEFAULT 10
);
