public static class host { public static void Main(string[] args) {} }
