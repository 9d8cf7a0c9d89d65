<%@ Application Inherits="ch91.Global" %>
