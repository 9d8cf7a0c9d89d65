<%@ Application Inherits="ch61.Global" %>
