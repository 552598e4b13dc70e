public enum Language { En, De }
