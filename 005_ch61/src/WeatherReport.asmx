<%@ WebService Language="c#" CodeBehind="WeatherReport.cs" Class="ch61.WeatherReport" %>
