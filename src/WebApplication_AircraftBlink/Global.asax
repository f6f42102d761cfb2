<%@ Application Inherits="WebApplication_AircraftBlink.Global" Language="C#" %>
