global using Resources = App.Resources;
